using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
    static AudioSource Music => MusicManager.instance.source;
    static AudioSource Sounds => AudioManager.instance.source;

    // The level's music in the tutorial level, faded out when it is lost and back when it starts again;
    // the base's music; the game's sounds through AudioManager.PlaySound.
    [Fact]
    public void MusicFollowsTheSceneAndStateAndSoundsPlay()
    {
        Boot();
        Run("wait 2");
        Assert.Equal(MusicScene.GAME, MusicManager.instance.currentMusic.type);
        Assert.Equal("game_music", Music.clip.name);
        Assert.True(Music.isPlaying);
        // The volume is compared to three decimal places.
        Assert.Equal(MusicManager.maxVolume, Music.volume, 3);
        Assert.Equal("helicopterStart", Sounds.lastOneShot.name);       // the helicopter's animation event
        Run("wait 1.5");
        Assert.Equal("popup_appear", Sounds.lastOneShot.name);          // the tutorial's first message
        AudioSource typing = TutorialController.instance.messageBehaviour.message_widget.GetComponent<AudioSource>();
        Assert.True(typing.isPlaying);                                   // its typing sound, muted with the music
        Run("call SettingsManager ClickMusic");
        Assert.True(typing.mute && Music.mute);
        // The music is turned back on before the loss, so the fade out can be measured from full
        // volume.
        Run("call SettingsManager ClickMusic", "wait 2.5");

        GameManager.instance.OnFinishLevel(LevelResult.LOST);
        Assert.Equal("losestinger", Sounds.lastOneShot.name);
        Run("wait 1.2");
        // After 1.2 s the fade has reached silence.
        Assert.Equal(0, Music.volume, 3);
        Run("wait 6");                                                   // the tutorial level again
        Assert.Equal(WorldType.TUTORIAL, GameManager.instance.worldType);
        Assert.Equal(MusicManager.maxVolume, Music.volume, 3);

        // Step 2 is saved so the next boot, reading the same prefs, starts at the base with the
        // menu music.
        TutorialController.instance.tutorialPlayerData.step = 2;
        TutorialController.instance.SaveTutorialData();
        Boot();
        Run("wait 4");
        Assert.Equal(MusicScene.MENU, MusicManager.instance.currentMusic.type);
        Assert.Equal("menu_music", Music.clip.name);
        Assert.True(Music.isPlaying);
        // The count is taken first, so opening the settings must add exactly one sound.
        int played = Sounds.oneShotsPlayed;
        Run("call SettingsManager Show");
        Assert.Equal(played + 1, Sounds.oneShotsPlayed);
        Assert.Equal("window", Sounds.lastOneShot.name);
        Run("wait 100");                                                 // longer than the clip: the music goes on
        Assert.True(Music.isPlaying);
    }
}
