/*
 * Follows the first-run path. The Launcher's Load opens the Tutorial until TutorialSuperado is 1.
 * The Tutorial steps through its dialogs in a fixed order, each command hiding one canvas and
 * showing the next, until LoadCinema records the pass and opens the cinema.
 */
using UnityEngine;
using Xunit;

public class LauncherTutorialTests : LevelTest
{
	[Fact]
	public void LoadOpensTutorialOnFirstRunAndCinemaOnceItIsPassed()
	{
		Player.Open("Launcher");
		Player.Command("Load");
		Assert.NotNull(Player.Scripts.GetComponent<Tutorial>());

		// Once the flag is stored, a new Launcher run skips the tutorial and Load attaches
		// UIManagerScript instead.
		PlayerPrefs.SetInt("TutorialSuperado", 1);
		Player.Open("Launcher");
		Player.Command("Load");
		Assert.NotNull(Player.Scripts.GetComponent<UIManagerScript>());
	}

	[Fact]
	public void TutorialWalksFromLensPromptToCinema()
	{
		Player.Open("Tutorial");
		Assert.True(Bool("lensAdjustCanvas"));
		// After 6.1 seconds of play the lens prompt is gone and the cursor dialog is up.
		Player.Command("wait 6.1");
		Assert.False(Bool("lensAdjustCanvas"));
		Assert.True(Find("cursorCanvas").activeSelf && Bool("cursorCanvas"));

		Player.Command("CloseCursorDialog");
		Assert.False(Find("cursorCanvas").activeSelf);
		Assert.True(Find("clickCanvas").activeSelf && Bool("clickCanvas"));

		Player.Command("CloseClickDialog");
		Assert.Equal(1, Find("palomitasParticles").GetComponent<ParticleSystem>().plays);
		Assert.True(Bool("interactivityCanvas") && Find("tablet").activeSelf && Find("speaker").activeSelf);

		// PlayControl alone does not finish this step; the close canvas appears only after
		// VolumeUp follows it, and that also hides the tablet and the interactivity canvas.
		Player.Command("PlayControl");
		Assert.False(Find("closeCanvas").activeSelf);
		Player.Command("VolumeUp");
		Assert.True(Find("closeCanvas").activeSelf && Bool("closeCanvas"));
		Assert.False(Find("tablet").activeSelf || Find("interactivityCanvas").activeSelf);

		Player.Command("LoadCinema");
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialSuperado"));
		Assert.NotNull(Player.Scripts.GetComponent<UIManagerScript>());
	}

	[Fact]
	public void CupTurnsOnceWhenAskedTwice()
	{
		Player.Open("Tutorial");
		Player.Command("StartRotateCup");
		// A second request while the cup is turning must not add another turn, so after six
		// seconds the lid has gone round once.
		Player.Command("StartRotateCup");
		Player.Command("wait 6");
		Assert.Equal(360, Find("cupWithLid").transform.eulerAngles.z);
	}

	[Theory]
	[InlineData("Volume", "volumeCanvas", "isVisible")]
	[InlineData("Controls", "tabletCanvas", "isOn")]
	[InlineData("SalirDialog", "hideSalirDialog", "isVisible")]
	public void ShowAndHideSetTheirAnimators(string name, string animator, string parameter)
	{
		Player.Open("Tutorial");
		Player.Command("Show" + name);
		Assert.True(Bool(animator, parameter));
		Player.Command("Hide" + name);
		Assert.False(Bool(animator, parameter));
	}
}
