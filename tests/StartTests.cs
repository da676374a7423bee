using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartShowsTheStartScreenThenTheHudOfARunUnderWay()
    {
        TestScene.Reset();
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        try
        {
            Console.SetIn(new StringReader("show\nhold right 0.3\nwait 2\nshow\nclick GameOver RetryBtn_OnClick\nquit\n"));
            Console.SetOut(printed);
            Program.Main(new[] { "--seed", "1", "--data", UnityEngine.Application.persistentDataPath });
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        string text = printed.ToString();
        int start = text.IndexOf("menu: StartScreen");
        int hud = text.IndexOf("menu: HUD");
        Assert.True(start >= 0 && hud > start, text);
        Assert.Matches(@"text scoreTxt: \$[1-9]", text.Substring(hud));
        Assert.Contains("GameOver is not on screen", text);
    }
}
