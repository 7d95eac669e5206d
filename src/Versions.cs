using System.Linq;
using System.Reflection;

/// <summary>
/// The build's identity: the bundle id, the version and the git hash it was built from (written
/// into the assembly by the build).
/// </summary>
public static class Versions
{
	public static string BundleId {
		get { return AboutPopup.selfId; }
	}

	public static string Version {
		get { return Metadata("Version"); }
	}

	public static string GitHash {
		get { return Metadata("GitHash"); }
	}

	static string Metadata(string key)
	{
		AssemblyMetadataAttribute attribute = typeof(Versions).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == key);
		return attribute == null ? string.Empty : attribute.Value;
	}
}
