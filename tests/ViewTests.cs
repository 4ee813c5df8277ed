/*
 * Checks the view and presentation: turning by the horizontal axis or the mouse, the single-camera
 * rig and its E turn, the data view over a node, music changes on F, and the trailer and
 * power-testing flags. Each test starts the scene with its flags and reads rotation, active
 * objects or music state after timed input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Looking around, the data view, the music and the settings.
public class ViewTests
{
	[Fact]
	public void TheHorizontalAxisTurnsThePlayer()
	{
		Play.Start();

		Play.Do("axis Horizontal 0.5", "wait 1", "axis Horizontal 0");

		// An axis of 0.5 for one second gives 100 degrees, compared to the nearest degree.
		Assert.Equal(100f, CS.player.transform.rotation.eulerAngles.y, 0);
	}

	[Fact]
	public void TheSingleCameraRigLooksWithTheMouseAndTurnsOnItsOwnWithE()
	{
		Play.Start("--single-camera");
		Play.Do("wait 0.1");
		Assert.True(!CS.player.OculusCamera.activeSelf && CS.player.SingleCameraContainer.activeSelf);
		Assert.Same(CS.player.SCcrosshair, CS.player.crosshair);

		Play.Do("axis Mouse X 10", "wait 1", "axis Mouse X 0");
		Assert.Equal(90f, CS.player.transform.rotation.eulerAngles.y, 0);

		Play.Do("hold E", "wait 0.5", "release E");
		// Holding E turns the player on its own, so the expected angle follows the clock:
		// Time.time times 5 plus 180, wrapped at 360.
		Assert.Equal((Time.time * 5f + 180f) % 360f, CS.player.transform.rotation.eulerAngles.y, 0);
	}

	[Fact]
	public void TheDataViewDrawsFallingCharactersOneToACell()
	{
		Play.Start();
		Play.Do("wait 10");
		Play.Look(Play.InSight(n => n.moneyLevel > 0));

		Play.Do("press JoystickButton4", "wait 2");

		DataView view = CS.player.dataView;
		Assert.True(view.gameObject.activeSelf);
		GameObject[] letters = Engine.Objects.Where(go => go.activeInHierarchy && go.name == view.LetterPrefab.name + "(Clone)").ToArray();
		MatHandler mats = CS.master.mats;
		// Each letter's character is found by matching its shared material against both the plain
		// and the glow dictionaries.
		char[] shown = letters.Select(l => mats.DataViewMatDictionary.Concat(mats.DataViewGlowMatDictionary).First(pair => pair.Value == l.renderer.sharedMaterial).Key).ToArray();
		Assert.Equal(new[] { '0', '1', 'a', 'f' }, shown.Distinct().OrderBy(c => c));
		// As many distinct positions as letters means no two letters share a cell.
		Assert.Equal(letters.Length, letters.Select(l => l.transform.localPosition).Distinct().Count());

		Play.Do("press JoystickButton4", "wait 0.1");
		Assert.False(view.gameObject.activeSelf);
	}

	[Fact]
	public void MusicCrossfadesBeforeATrackEndsAndFGoesPlanningHackingMenuPlanning()
	{
		Play.Start();
		Music music = CS.master.GetComponent<Music>();

		// At 26 seconds the crossfade into Planning2 has begun, so the old track is still fading;
		// each F then moves to the next mode.
		Play.Do("wait 26", "press F");
		Assert.Equal("Planning2", music.currentMusic.clip.name);
		Assert.True(music.fadingOutMusic.isPlaying);

		Play.Do("wait 5", "press F");
		Assert.Equal("Hacking2", music.currentMusic.clip.name);
		// Hacking2 must start at the same time position as the track fading out.
		Assert.Equal(music.fadingOutMusic.time, music.currentMusic.time, 2);
		Play.Do("wait 6", "press F");
		Assert.Equal("Menu2", music.currentMusic.clip.name);
		Play.Do("wait 6", "press F");
		Assert.Equal("Planning1", music.currentMusic.clip.name);
	}

	[Fact]
	public void TrailerModeHidesCrosshairAndHighlightAndPowerTestingGives9001()
	{
		Play.Start("--trailer", "--power-testing");
		Play.Do("wait 0.1");

		Assert.False(CS.player.crosshair.gameObject.activeSelf);
		Assert.False(CS.player.highlight.gameObject.activeSelf);
		// Power testing sets the money to 9001.
		Assert.Equal(9001f, CS.player.money);
	}
}
