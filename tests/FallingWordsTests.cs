/*
 * End-to-end tests that launch the built Falling_Words game under `script`, so it runs with a
 * pseudo-terminal, then drive it with keystrokes and check what it prints. A background thread
 * appends every output character to a shared, locked buffer. Screen strips escape codes from a
 * snapshot of it, and WaitFor polls that text with a regex from an offset until it matches or 60
 * seconds pass. Each test waits for the catcher or the replay prompt before sending arrow keys or
 * answers, then parses score headers and catcher positions from the captured text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class FallingWordsTests
{
    const string Prompt = "Would you like to play again";

    // The real game, started as a user does, under a pseudo-terminal (it reads keys)
    class Game : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public Game()
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "Falling_Words.dll");
            // script -q runs quietly, -f flushes each write, -e passes on the child's exit code
            // and -c runs the command; /dev/null discards the typescript.
            var info = new ProcessStartInfo("script", "-qfec \"dotnet " + dll + "\" /dev/null")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            info.Environment["TERM"] = "xterm";
            process = Process.Start(info);
            // the prompt ends without a newline, so read by characters
            new Thread(() =>
            {
                int c;
                // Read returns -1 at end of stream, which ends the thread; the lock is needed
                // because Screen reads the buffer concurrently.
                while ((c = process.StandardOutput.Read()) >= 0)
                {
                    lock (output)
                    {
                        output.Append((char)c);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        // What was printed, without colours, clearing and carriage returns
        public string Screen
        {
            get
            {
                lock (output)
                {
                    // Removes CSI sequences such as \e[2J or \e[?25l, the two-character codes \e=
                    // and \e>, and every \r, so the text splits into lines on \n alone.
                    return Regex.Replace(output.ToString(), @"\e(\[[0-9;?]*[A-Za-z]|[=>])|\r", "");
                }
            }
        }

        public Match WaitFor(string pattern, int from = 0)
        {
            var regex = new Regex(pattern);
            var watch = Stopwatch.StartNew();
            while (true)
            {
                Match match = regex.Match(Screen, from);
                if (match.Success)
                {
                    return match;
                }
                // Fails the test once 60 seconds pass without a match, showing the text searched
                // from `from`.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "no " + pattern + " in:\n" + Screen.Substring(from));
                Thread.Sleep(50);
            }
        }

        public void Send(string keys)
        {
            process.StandardInput.Write(keys);
            process.StandardInput.Flush();
        }

        public bool Exits()
        {
            return process.WaitForExit(60000);
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Passing true kills the whole tree, including the dotnet child started by script.
                process.Kill(true);
            }
        }
    }

    // Columns of the catcher frame by frame, each run of one column counted once
    static List<int> CatcherColumns(string screen)
    {
        var columns = new List<int>();
        // The number of spaces before "<__>" on a line is the catcher's column; frames at 35, 35,
        // 38 give [35, 38].
        foreach (Match catcher in Regex.Matches(screen, @"\n( *)<__>"))
        {
            if (columns.Count == 0 || columns[^1] != catcher.Groups[1].Length)
            {
                columns.Add(catcher.Groups[1].Length);
            }
        }
        return columns;
    }

    [Fact]
    public void GameEndsOnCollisionShowsScoreAndLevelAndNoSaysFarewell()
    {
        using var game = new Game();
        game.WaitFor(Prompt);
        string screen = game.Screen;
        string played = screen.Substring(0, screen.IndexOf("GAME OVER"));

        // one point a row, counted from 1
        var headers = Regex.Matches(played, @"Score: (\d+) Level: (\d+)");
        // The scores must read 1, 2, …, n in order, so each frame adds exactly one point.
        Assert.Equal(Enumerable.Range(1, headers.Count), headers.Select(h => int.Parse(h.Groups[1].Value)));
        Match last = headers[^1];
        // The trailing space keeps score 1 from matching "Your score: 12".
        Assert.Contains("Your score: " + last.Groups[1].Value + " ", screen);
        Assert.Contains("Your level: " + last.Groups[2].Value + " ", screen);

        // the code's collision rule is met on the last frame only, by a word that fell there from the row before
        string[] lines = played.Split('\n');
        // Starting from 1 guarantees each catcher line has a row above it.
        int[] catchers = Enumerable.Range(1, lines.Length - 1).Where(i => lines[i].Contains("<__>")).ToArray();
        // Compares each catcher line with the row above by their trimmed lengths' distances from
        // 70: a row trimmed to 2 beside "<__>" gives 68 - 66 = 2, a hit.
        var hits = catchers.Select(i => Math.Abs(70 - lines[i - 1].TrimStart().Length) - Math.Abs(70 - lines[i].TrimStart().Length)).Select(gap => gap >= 1 && gap <= 3).ToList();
        // The first hit must be the last frame, so no earlier frame met the rule.
        Assert.Equal(hits.Count - 1, hits.IndexOf(true));
        // The row above the final catcher equals the row two above the previous catcher, so the
        // word moved down one row.
        Assert.Equal(lines[catchers[^2] - 2], lines[catchers[^1] - 1]);

        game.Send("no\n");
        game.WaitFor("Thanks! I wish you nice day!");
        Assert.True(game.Exits());
    }

    [Fact]
    public void YesInAnyCaseStartsANewGame()
    {
        using var game = new Game();
        int first = game.WaitFor(Prompt).Index;
        game.Send("YES\n");
        // Searching past the first prompt means this must be a new game whose score restarts at 1
        // on level 0.
        game.WaitFor(@"Score: 1 Level: 0[\s\S]*GAME OVER[\s\S]*" + Prompt, first + Prompt.Length);
    }

    [Fact]
    public void ArrowsMoveTheCatcherThreeColumnsAndStopAtColumnOne()
    {
        using var game = new Game();
        game.WaitFor("<__>");
        // \e[C is the right arrow and \e[D the left one.
        game.Send("\e[C" + string.Concat(Enumerable.Repeat("\e[D", 14)));
        game.WaitFor(Prompt);
        // 35 goes right to 38, then down by 3 per key to 2, and the last key stops at 1.
        Assert.Equal(new[] { 35, 38, 35, 32, 29, 26, 23, 20, 17, 14, 11, 8, 5, 2, 1 }, CatcherColumns(game.Screen));
    }

    [Fact]
    public void LevelRisesEveryFiftyRowsWithTheCatcherStoppedAtColumn69()
    {
        using var game = new Game();
        // at column 69 a word seldom hits, so a game reaches 50 rows within a few tries
        int from = 0;
        for (int tries = 0; tries < 8; tries++)
        {
            from = game.WaitFor(@"\n *<__>", from).Index;
            // Twelve presses take 35 to 68 and then 69, the edge; the thirteenth stays at 69.
            game.Send(string.Concat(Enumerable.Repeat("\e[C", 13)));
            // Stops at whichever comes first, the fiftieth row or the game's end.
            Match end = game.WaitFor(@"Score: 50 Level: \d|" + Prompt, from);
            Assert.Equal(new[] { 35, 38, 41, 44, 47, 50, 53, 56, 59, 62, 65, 68, 69 }, CatcherColumns(game.Screen.Substring(from, end.Index - from)));
            if (end.Value != Prompt)
            {
                // The \n requires level 0 exactly, not 0 followed by more digits.
                Assert.Contains("Score: 49 Level: 0\n", game.Screen.Substring(from));
                Assert.Equal("Score: 50 Level: 1", end.Value);
                return;
            }
            game.Send("YES\n");
            // The game ended early, so restart it and search past this prompt.
            from = end.Index;
        }
        Assert.Fail("no game reached 50 rows");
    }
}
