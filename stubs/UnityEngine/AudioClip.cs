// Stand-in for the Unity engine's AudioClip: a sound asset that knows its length; holds no samples.
// FromFile reads the length from a RIFF/WAVE file header.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class AudioClip : UnityEngine.Object
	{
		int m_Samples;
		int m_Frequency;

		// a blank clip of no length
		public AudioClip()
		{
		}

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		// A clip named after the file (without extension); its length comes from the WAV header,
		// 0 when the file is missing or not a WAV file.
		public static AudioClip FromFile(string path)
		{
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(path);
			try
			{
				using (FileStream stream = File.OpenRead(path))
				using (BinaryReader reader = new BinaryReader(stream))
					clip.ReadWaveHeader(reader);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			return clip;
		}

		void ReadWaveHeader(BinaryReader reader)
		{
			if (reader.BaseStream.Length < 12)
				return;
			if (Tag(reader) != "RIFF")
				return;
			reader.ReadUInt32();
			if (Tag(reader) != "WAVE")
				return;
			int blockAlign = 0;
			int frequency = 0;
			while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
			{
				string id = Tag(reader);
				long size = reader.ReadUInt32();
				long next = reader.BaseStream.Position + size + (size & 1);
				if (id == "fmt " && size >= 16)
				{
					reader.ReadUInt16();
					reader.ReadUInt16();
					frequency = (int)reader.ReadUInt32();
					reader.ReadUInt32();
					blockAlign = reader.ReadUInt16();
				}
				else if (id == "data" && blockAlign > 0)
				{
					long available = Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position);
					m_Frequency = frequency;
					m_Samples = (int)(available / blockAlign);
					return;
				}
				reader.BaseStream.Position = next;
			}
		}

		static string Tag(BinaryReader reader)
		{
			return Encoding.ASCII.GetString(reader.ReadBytes(4));
		}
	}
}
