/*
 * Runs KeyCheck.exe end to end under mono and checks its exit code. Each test writes License key
 * values into a fresh temporary Mono file registry. It then starts the program with arguments and,
 * where a dialog is expected, answers it by sending keystrokes through xdotool. Run owns that
 * registry folder and deletes it afterwards, killing the process first if it is still running.
 * Across the tests, exit code 0 is expected for KeyCode 1, 1 for an answered trial, and 2 for
 * every inactive case.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// Runs the built KeyCheck.exe under mono as its caller does, with Mono's file registry in a fresh
// folder standing in for HKLM. Needs a display (xvfb-run) and xdotool to answer the dialogs.
public class KeyCheckTests
{
    const string Reminder = "Automation Organizer";
    const string Developer = "Message for developer";
    /// <summary>
    /// Key strings are split on spaces into separate xdotool key arguments, so No sends Tab and
    /// then Return.
    /// </summary>
    const string Yes = "Return", No = "Tab Return", Ok = "Return";

    static readonly string Exe = FindExe();

    static string FindExe()
    {
        // TrimEnd stops a trailing slash from making the folder name empty. The base folder is
        // bin/<configuration>/<framework>, so its parent's name gives the configuration, for
        // example Debug.
        var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
        string configuration = bin.Parent!.Name;
        var dir = bin;
        // Walks up until a folder holds src/KeyCheck.csproj, then builds the path of the net48
        // build for the same configuration.
        while (!File.Exists(Path.Combine(dir.FullName, "src", "KeyCheck.csproj")))
            dir = dir.Parent!;
        return Path.Combine(dir.FullName, "src", "bin", configuration, "net48", "KeyCheck.exe");
    }

    /// <summary>
    /// Gives month-day-year without zero padding; the invariant culture keeps the format
    /// independent of the machine's locale.
    /// </summary>
    static string DaysAgo(int days) =>
        DateTime.Today.AddDays(-days).ToString("M-d-yyyy", CultureInfo.InvariantCulture);

    /// <summary>
    /// Writes the License key's values (none: no key at all), starts KeyCheck with the arguments,
    /// answers the expected dialog with the keys, or else expects it to exit without one, and
    /// returns its exit code and standard output.
    /// </summary>
    static (int Code, string Output) Run(string[]? values, string[] args, string? dialog = null, string? keys = null)
    {
        string registry = Directory.CreateTempSubdirectory("keycheck-").FullName;
        try
        {
            if (values != null)
            {
                // Mirrors HKLM\software\talvinia\license in Mono's registry layout. Each
                // "name=value" is split at '=', and anything after a second '=' is dropped.
                string key = Path.Combine(registry, "LocalMachine", "software", "talvinia", "license");
                Directory.CreateDirectory(key);
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n"
                    + string.Concat(values.Select(v => v.Split('='))
                        .Select(v => $"<value name=\"{v[0]}\" type=\"string\">{v[1]}</value>\n"))
                    + "</values>\n");
            }
            var start = new ProcessStartInfo("mono") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Exe);
            foreach (string arg in args) start.ArgumentList.Add(arg);
            start.Environment["MONO_REGISTRY_PATH"] = registry;
            using var keyCheck = Process.Start(start)!;
            // Stdout is read while the test waits on dialogs, so a full pipe cannot stall
            // KeyCheck.
            var output = keyCheck.StandardOutput.ReadToEndAsync();
            try
            {
                if (dialog != null)
                {
                    // The window may be found before it can take the focus; then no key was sent and
                    // xdotool is tried again.
                    var answer = new ProcessStartInfo("timeout", new[] { "30", "xdotool", "search", "--sync",
                        "--onlyvisible", "--name", dialog, "windowfocus", "--sync", "%1", "key" }.Concat(keys!.Split(' ')));
                    // Each xdotool attempt is capped at 30 s by timeout. Attempts repeat until one
                    // succeeds, KeyCheck exits, or 30 s pass in total.
                    var deadline = DateTime.Now.AddSeconds(30);
                    int answered;
                    do
                    {
                        using var xdotool = Process.Start(answer)!;
                        xdotool.WaitForExit();
                        answered = xdotool.ExitCode;
                    } while (answered != 0 && !keyCheck.HasExited && DateTime.Now < deadline);
                    Assert.True(answered == 0, $"no \"{dialog}\" dialog appeared");
                }
                // When no dialog is expected, KeyCheck must exit within 30 s without any input.
                Assert.True(keyCheck.WaitForExit(30000), "KeyCheck did not exit: an unexpected dialog is waiting");
                return (keyCheck.ExitCode, output.Result);
            }
            finally
            {
                // Kills KeyCheck if an assertion failed while it was still open, so no window
                // outlives the test.
                if (!keyCheck.HasExited) keyCheck.Kill();
            }
        }
        finally
        {
            // Runs even when the test fails, removing the registry folder and everything under it.
            Directory.Delete(registry, true);
        }
    }

    [Fact]
    public void NoArgumentIsInactiveWithoutDialog()
    {
        // Even one day into a trial, running without an argument is expected to give 2.
        Assert.Equal(2, Run(new[] { "KeyCode=0", "InstallDateLDR=" + DaysAgo(1) }, new string[0]).Code);
    }

    [Fact]
    public void RegisteredKeyCodeIsNormalWithoutDialog()
    {
        Assert.Equal(0, Run(new[] { "KeyCode=1" }, new[] { "1" }).Code);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Language=English")]
    [InlineData("KeyCode=5")]
    public void MissingOrUnknownKeyCodeIsInactiveWithoutDialog(string? value)
    {
        // A null value writes no License key at all. The other cases are a key with no KeyCode and
        // a KeyCode outside 0 and 1.
        string[]? values = value == null ? null : new[] { value, "InstallDateLDR=" + DaysAgo(1) };
        Assert.Equal(2, Run(values, new[] { "1" }).Code);
    }

    [Theory]
    [InlineData("InstallDateNV4=1-5-2024")]
    [InlineData("InstallDateLDR=2024-01-05")]
    public void TrialWithoutReadableInstallDateIsInactiveWithoutDialog(string date)
    {
        // Across these tests, argument 1 reads InstallDateLDR, 2 reads InstallDateNV2 and 3 reads
        // InstallDateNV3. The first case therefore uses a name argument 1 does not read, and the
        // second uses year-first order.
        Assert.Equal(2, Run(new[] { "KeyCode=0", date }, new[] { "1" }).Code);
    }

    [Fact]
    public void LastTrialDayShowsReminderAndAnsweredNoIsTrial()
    {
        // An install 29 days ago is still within the trial, while 30 days ago is the first expired
        // day.
        var values = new[] { "KeyCode=0", "InstallDateLDR=" + DaysAgo(29), "Language=English" };
        Assert.Equal(1, Run(values, new[] { "1" }, Reminder, No).Code);
    }

    [Fact]
    public void FirstExpiredDayShowsNoticeAndAnsweredNoIsInactive()
    {
        var values = new[] { "KeyCode=0", "InstallDateNV3=" + DaysAgo(30), "Language=Japanese" };
        Assert.Equal(2, Run(values, new[] { "3" }, Reminder, No).Code);
    }

    [Fact]
    public void InvalidArgumentInTrialShowsDeveloperMessageAndIsInactive()
    {
        var values = new[] { "KeyCode=0", "InstallDateLDR=" + DaysAgo(1) };
        // The argument 9 is not one of 1 to 3.
        Assert.Equal(2, Run(values, new[] { "9" }, Developer, Ok).Code);
    }

    [Fact]
    public void YesStartsRegistrationToolAndRereadsKeyCode()
    {
        var values = new[] { "KeyCode=0", "InstallDateNV2=" + DaysAgo(20), "Language=German" };
        // Answering Yes runs the registration tool, whose line appears in the output. KeyCode
        // stays 0, so the result is still trial.
        var (code, output) = Run(values, new[] { "2" }, Reminder, Yes);
        Assert.Contains("no licence was registered", output);
        Assert.Equal(1, code);
    }
}
