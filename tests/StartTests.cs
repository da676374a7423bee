/*
 * Runs the console entry point on scripted commands and checks its printed answers.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
    // Runs the start on those typed commands and returns what it printed.
    static string Play(string commands)
    {
        // Each play begins from a reset scene.
        TestScene.Reset();
        // The console streams are restored in finally, so a failing play never leaves later tests
        // reading the script or writing into this buffer.
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        try
        {
            Console.SetIn(new StringReader(commands));
            Console.SetOut(printed);
            // The fixed seed and data path make every play start from the same setup.
            Program.Main(new[] { "--seed", "1", "--data", UnityEngine.Application.persistentDataPath });
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        return printed.ToString();
    }

    [Fact]
    public void TheStartShowsTheStartScreenThenTheHudOfARunUnderWay()
    {
        // Holding right for 0.3 seconds starts the run; after two seconds the second show must
        // come after the start screen and print a score beginning with a nonzero digit, and a
        // click on the hidden game over is answered instead of acted on.
        string text = Play("show\nhold right 0.3\nwait 2\nshow\nclick GameOver RetryBtn_OnClick\nquit\n");
        int start = text.IndexOf("menu: StartScreen");
        int hud = text.IndexOf("menu: HUD");
        Assert.True(start >= 0 && hud > start, text);
        Assert.Matches(@"text scoreTxt: \$[1-9]", text.Substring(hud));
        Assert.Contains("GameOver is not on screen", text);
    }

    [Fact]
    public void AnUnknownKeyAndAHiddenButtonAreAnsweredAndTheStartReadsOn()
    {
        // w is not an accepted key and gets a usage line, the pause button is hidden before the
        // run, and the start screen is still printed after both.
        string text = Play("hold w 1\nclick HUD PauseBtn_OnClick\nshow\nquit\n");
        Assert.Contains("usage: ", text);
        Assert.Contains("HUD pauseBtn is not on screen", text);
        Assert.Contains("menu: StartScreen", text);
    }
}
