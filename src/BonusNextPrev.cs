/*
 * Applies a one-shot bonus that reveals either the next numbers or the previous ones. It chooses
 * by where the clicked number lies among the field's chunks. Next tints, zooms and recolors the
 * numbers of up to five chunks ahead. Prev flashes every chunk at or below the clicked number and
 * hides its number for a while. Each branch plays its own sound, and the bonus deactivates itself
 * as soon as the effects are queued.
 */
using UnityEngine;

public class BonusNextPrev : Bonus {

	public Bonus.BonusType bonusType;
	// Use this for initialization
	void Start () {
		bonusType = BonusType.ShowNextPrev;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public override void Activate(int number, int numbers) {
		base.Activate(number, numbers);
		var chunks = scene.field.chunkManager.chunks();

		bool nextType = true;
		// Prev is chosen only in the classic module, when number is above half the chunk count
		// (integer division). With 21 chunks the half is 10, so 11 takes Prev and 10 takes Next.
		if (number>chunks.Count/2 && module is GameplayModuleClassic) {
			nextType = false;
		}

		if (nextType) {
			// Chunks more than five numbers ahead are skipped. Each delay grows by a tenth of a
			// second per step of offset: offset 3 starts at 0.3s, and its neutral queue starts at
			// 5.3s.
			int maxTimeToActivate = 5;	
			Debug.Log("<color=green>Activated Next Bonus " + number + " out of " + numbers + "</color> ");
			foreach (var chunk in chunks.Values) {
				if (chunk.isActiveAndEnabled && chunk.number>number) {
					int offset = chunk.number-number;
					if (offset>maxTimeToActivate) {
						continue;
					}
					// Frozen chunks keep their ice coloring and get no hint.
					if (chunk.chunkAdditions.isOnFire) {
						continue;
					}
					var config = chunk.chunkAdditions.colorsConfig;
					ChunkColorModificator.CreateColoringQueueTo(chunk, config.chunknumberColor, ChunkColorModificator.ModType.agressive, 5, offset/10f);
					ChunkColorModificator.CreateChunkAndNumberColoringQueueTo(chunk, config.chunkmainColor, config.chunknumberColor , ChunkColorModificator.ModType.neutral, 20, 5+offset/10f);
					chunk.chunkAdditions.zoomNumber(1.5f, 1, offset/10f);
					chunk.chunkAdditions.colorNumberTo(config.chunkmainColor, offset/10f, 0.5f);
				}
			}
			NNAudio.playAudioOn("Audio/SFX/Events/BonusNext", gameObject, Vector3.zero, 0.0f);
		} else {
			Debug.Log("<color=green>activating Prev bonus " + number + " out of </color>" + numbers);
			foreach (var chunk in scene.chunks) {
				// Uses <=, so the clicked chunk itself is included. The delay grows by 1/30s per
				// step below: a chunk 15 below starts at 0.5s, and its number reappears at 3.5s.
				if (chunk.isActiveAndEnabled && chunk.number<=number) {
					int offset = number-chunk.number;
					float delay = offset/30f;
					var config = chunk.chunkAdditions.colorsConfig;
					chunk.chunkAdditions.fadeToColorAndReturnDefault(config.chunkcomboColor, 30, ChunkColorModificator.ModType.agressive, delay);
					chunk.chunkAdditions.chunkNumberAnimator.Play("Hide");
					chunk.chunkAdditions.showNumberDelayed(delay + 3);
				}
			}
			NNAudio.playAudioOn("Audio/SFX/Events/BonusPrev", gameObject, Vector3.zero, 0.0f);
		}
		// Deactivates at once, because the effect is fully queued by now.
		Deactivate();
	}
}
