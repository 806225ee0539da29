using System;
using System.Threading;
using UnityEngine;
using Xunit;

static class Wait
{
    // Frames, each waiting for the downloads under way, until done() holds (up to 10 s).
    public static void Until(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(2)) { WWW.WaitForPending(50); PlayerLoop.Frame(); }
        Assert.True(done());
    }

    // The galvodex view's start, until its loading (the server's answers) has ended.
    public static void Started() { PlayerLoop.Frame(); Until(() => !app.manager.IsLoading("Start")); PlayerLoop.Frames(2); }
}
