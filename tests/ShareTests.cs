/*
 * Checks sharing from the game-over screen. Each test reaches that screen by starting a run and
 * letting the gun fall, then drives a share and reads the written PNG and the recorded Android
 * calls. The operating system string picks the path: in the editor only a screenshot is saved.
 * From API 24 the frame goes through the media store, and below 24 or with no API number the
 * screenshot is shared as a file URI.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ShareTests : GameTest
{
    Scene GameOver()
    {
        var s = Scene.Build();
        s.Do("play");
        // Four seconds without a shot lets the run end.
        s.Do("wait 4");
        Assert.True(s.gameOver.gameObject.activeSelf);
        Said();
        return s;
    }

    static void AssertPng(string path, int width, int height)
    {
        byte[] png = File.ReadAllBytes(path);
        // Checks the first four signature bytes, then reads width and height as big-endian 32-bit
        // values at bytes 16-19 and 20-23.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
        Assert.Equal(width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(height, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
    }

    [Fact]
    public void InTheEditorTheScreenIsOnlyCaptured()
    {
        Application.isEditor = true;
        var s = GameOver();
        // Hidden until the frame is captured.
        s.share.ShareDefault();
        Assert.Equal(0, s.home.GetComponent<CanvasGroup>().alpha);
        s.Do("wait 0.5");

        // The saved capture is 2160 x 3840, while the gallery path writes at Screen size.
        AssertPng(Path.Combine(data, "screenshot.png"), 2160, 3840);
        Assert.Equal(1, s.home.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1, s.shareButton.GetComponent<CanvasGroup>().alpha);
        // Nothing is said: no Android calls happen in the editor.
        Assert.Equal("", Said());
    }

    [Fact]
    public void FromApi24TheImageGoesThroughTheGallery()
    {
        SystemInfo.operatingSystem = "Android OS 7.0 / API-24 (NRD90M)";
        var s = GameOver();
        s.Do("share");
        s.Do("wait 2");

        AssertPng(Path.Combine(data, "shareAndroid001.png"), Screen.width, Screen.height);
        string said = Said();
        Assert.Contains("android: android.provider.MediaStore$Images$Media.insertImage(", said);
        Assert.Contains("android: android.content.Intent.setAction(android.intent.action.SEND)", said);
        Assert.Contains("android: android.content.Intent.putExtra(android.intent.extra.STREAM, parse)", said);
        Assert.Contains("android: android.content.Intent.putExtra(android.intent.extra.TEXT, https://play.google.com/store/apps/details?id=" + Application.identifier + ")", said);
        Assert.EndsWith("android: currentActivity.startActivity(createChooser)\n", said);

        // A share made while time stands still ends too, so the next one runs.
        Time.timeScale = 0;
        s.Do("share");
        s.Do("wait 2");
        Said();
        s.Do("share");
        // The second share reached startActivity, so the first had ended.
        Assert.Contains("startActivity", Said());
    }

    [Theory]
    [InlineData("Android OS 6.0 / API-23 (MRA58K)")]
    [InlineData("Android OS")]
    public void BelowApi24TheCaptureIsSharedAsAFile(string os)
    {
        SystemInfo.operatingSystem = os;
        var s = GameOver();
        s.Do("share");
        s.Do("wait 2");

        string file = Path.Combine(data, "screenshot.png");
        AssertPng(file, 2160, 3840);
        string said = Said();
        Assert.Contains("android: android.net.Uri.parse(file://" + file + ")", said);
        // This path does not use the media store.
        Assert.DoesNotContain("insertImage", said);
        Assert.EndsWith("android: currentActivity.startActivity(createChooser)\n", said);
    }

    [Fact]
    public void ATextIsSentAsPlainText()
    {
        var s = GameOver();
        s.Do("sharetext hello");
        string said = Said();
        Assert.Contains("android: android.content.Intent.putExtra(EXTRA_TEXT, hello)", said);
        Assert.Contains("android: android.content.Intent.setType(text/plain)", said);
        Assert.EndsWith("android: currentActivity.startActivity(createChooser)\n", said);
    }
}
