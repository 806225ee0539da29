using System.IO;
using System.Linq;
using EDIDPull;
using UnityEngine;
using Xunit;

public class ScriptsTests
{
    [Fact]
    public void PlotsTheExpressionsOverTheDomainEvenlyAndAgainEachUpdate()
    {
        Scene.Load("scripts");
        var line = Scene.Get<LineRenderer>("Plot");
        PlayerLoop.Frame();
        var plot = Scene.Get<MathFLineRenderer>("Plot");
        Assert.Equal(11, line.positionCount);
        for (int j = 0; j < 11; j++)
        {
            float x = -1f + j * 0.2f;
            Assert.Equal(x, line.GetPosition(j).x, 4);
            Assert.Equal(plot.A * Mathf.Sin(x * Mathf.PI), line.GetPosition(j).y, 4);
        }
        float a = plot.A;
        PlayerLoop.Frame();
        Assert.Equal(a + 0.5f * Time.deltaTime, plot.A, 5);
        Assert.Equal(plot.A * Mathf.Sin(0.2f * Mathf.PI), line.GetPosition(6).y, 4);
    }

    [Fact]
    public void ExpressionRulesThatFail()
    {
        Scene.Load("scripts");
        var plot = Scene.Get<MathFLineRenderer>("Plot");
        plot.expressions = new[] { "X - -1" };
        plot.Y = "E0";
        PlayerLoop.Frame();
        Assert.Equal(2f, plot.results[0]);
        plot.expressions = new[] { "1E3 * X" };
        PlayerLoop.LogLines.Clear();
        PlayerLoop.Frame();
        Assert.Contains(PlayerLoop.LogLines, l => l.Contains("IndexOutOfRange"));
    }

    static byte[] Edid(string id, int hCm, int vCm)
    {
        var b = new byte[128];
        new byte[] { 0, 255, 255, 255, 255, 255, 255, 0 }.CopyTo(b, 0);
        int code = ((id[0] - 'A' + 1) << 10) | ((id[1] - 'A' + 1) << 5) | (id[2] - 'A' + 1);
        b[8] = (byte)(code >> 8); b[9] = (byte)code;
        b[21] = (byte)hCm; b[22] = (byte)vCm;
        return b;
    }

    [Fact]
    public void LogsEachMonitorsSizeInInchesFromItsEdid()
    {
        var dir = Scene.TempFolder();
        File.WriteAllBytes(Path.Combine(dir, "card0-DP-1"), Edid("DEL", 60, 34));
        Directory.CreateDirectory(Path.Combine(dir, "card0-HDMI-A-1"));
        File.WriteAllBytes(Path.Combine(dir, "card0-HDMI-A-1", "edid"), Edid("SAM", 51, 29));
        File.WriteAllBytes(Path.Combine(dir, "card0-VGA-1"), new byte[0]);
        Scene.Load("scripts", "EDIDPull.EDIDUtil.folder=" + dir);
        var log = PlayerLoop.LogLines;
        float h = 60 / 2.54f, v = 34 / 2.54f;
        Assert.Equal("DEL: " + h + " x " + v + " (" + Mathf.Sqrt(h * h + v * v) + ")", log[0]);
        Assert.StartsWith("SAM: " + (51 / 2.54f) + " x ", log[1]);
        Assert.Equal(2, log.Count);
    }

    [Fact]
    public void NoMonitorsOrNotAnEdidLogsNothing()
    {
        var dir = Scene.TempFolder();
        File.WriteAllBytes(Path.Combine(dir, "junk"), new byte[128]);
        Scene.Load("scripts", "EDIDPull.EDIDUtil.folder=" + dir);
        Assert.Empty(PlayerLoop.LogLines);
        Assert.Empty(EDIDUtil.GetEDID());
    }
}
