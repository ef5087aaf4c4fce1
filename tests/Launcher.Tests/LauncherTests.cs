/*
 * Tests the launcher both as a separate Mono process started from its own build output and inside
 * the test process. StartProgram runs the built executable with MONO_IOMAP set and stdout
 * redirected. One test reads that output until the licence refusal while checking that the
 * single-instance name is held. Another makes the test process the first instance and starts a
 * second copy with a file, expecting the file through the event broker. The last writes a crash
 * report and reads the log back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Libraries.Helpers;
using MelteRel.Launcher;
using Microsoft.Practices.CompositeUI.EventBroker;
using Xunit;

/// <summary>The launcher as the README starts it (its own build output, a child process) and in-process.</summary>
public class LauncherTests
{
    /// <summary>
    /// Swaps the test project's folder segment for the launcher project's in the test output path,
    /// e.g. …/tests/Launcher.Tests/bin/Debug becomes …/007_MelteRelLauncher/bin/Debug/SoMove.exe,
    /// so both outputs must sit at matching relative paths.
    /// </summary>
    static readonly string Exe = Path.Combine(Path.GetDirectoryName(typeof(ShellLauncher).Assembly.Location)
        .Replace(Path.Combine("tests", "Launcher.Tests"), "007_MelteRelLauncher"), "SoMove.exe");

    static Process StartProgram(string args)
    {
        var start = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true };
        // MONO_IOMAP=all makes Mono map Windows-style paths: backslashes and case-insensitive
        // names.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        return Process.Start(start);
    }

    [Fact]
    public void ProgramLoadsItsModulesShowsTheShellAndEndsAtTheLicenceRefusal()
    {
        var lines = new List<string>();
        var refused = new ManualResetEvent(false);
        using (Process program = StartProgram(""))
        {
            program.OutputDataReceived += (s, e) =>
            {
                // OutputDataReceived runs on another thread, hence the lock; null Data marks the
                // end of the stream.
                lock (lines) if (e.Data != null) lines.Add(e.Data);
                if (e.Data != null && (e.Data.Contains("One Licensing") || e.Data.Contains("License Checkout failed"))) refused.Set();
            };
            program.BeginOutputReadLine();
            // Waits up to 180 s; seen stays false on timeout, which fails the assertion below.
            bool seen = refused.WaitOne(180000);
            bool held; // the running program keeps its single-instance name, so a later copy finds it
            using (var later = new SingleInstanceManager("LAUNCHERINSTANCE")) held = !later.IsFirstInstance;
            // Killed only after the instance check, because exiting releases the name.
            if (!program.HasExited) { program.Kill(); program.WaitForExit(); }
            // On failure the collected output becomes the assertion message.
            lock (lines) Assert.True(seen && lines.Contains("Modules loaded"), string.Join("\n", lines));
            Assert.True(held);
        }
    }

    public class Receiver
    {
        public string File;

        /// <summary>
        /// The topic must match the one the launcher publishes when a second copy hands over a
        /// file.
        /// </summary>
        [EventSubscription("Project.ProjectOpenWithCurrentInstance")]
        public void OnOpen(object sender, EventArgs<string> e) { File = e.Data; }
    }

    /// <summary>The running copy; where it would show the shell, a second copy of the program is started with a file.</summary>
    class RunningCopy : MelteRelLightApplication
    {
        public string Received;

        protected override void Start()
        {
            // AddNew puts the receiver into the work item, which wires its event subscription.
            Receiver receiver = RootWorkItem.Items.AddNew<Receiver>();
            string file = Path.GetTempFileName();
            using (Process second = StartProgram("\"" + file + "\""))
                Assert.True(second.WaitForExit(60000));
            // The file may arrive after the second copy exits, so this waits up to 50 × 100 ms = 5
            // s more.
            for (int i = 0; i < 50 && receiver.File == null; i++) Thread.Sleep(100);
            // Holds the path on success or a description on mismatch, which the File.Exists
            // assertion shows as its message.
            Received = receiver.File == file ? file : receiver.File + " instead of " + file;
        }
    }

    [Fact]
    public void SecondCopyHandsItsFileToTheRunningOne()
    {
        var running = new RunningCopy();
        // Holding the same name as the program makes this process the instance the second copy
        // finds; the manager is disposed after Run returns.
        using (running.SingleInstanceManager = new SingleInstanceManager("LAUNCHERINSTANCE"))
            running.Run();
        Assert.True(File.Exists(running.Received), running.Received);
    }

    [Fact]
    public void CrashReportKeepsTheExceptionAndItsLoaderFailures()
    {
        // One null type and one loader failure; the report must carry the loader failure's message
        // as well.
        CrashReport.UnhandledException(new ReflectionTypeLoadException(new Type[1], new Exception[] { new FileNotFoundException("PresentationCore missing") }));
        string report = File.ReadAllText(Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, "somovecrash.log"));
        Assert.Contains("because SoMove crashed", report);
        Assert.Contains("Secondary exception details:", report);
        Assert.Contains("PresentationCore missing", report);
    }
}
