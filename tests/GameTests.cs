/*
 * Drives the built game through a pseudo-terminal and checks its start, moves, edge wrapping and
 * win. Game launches the process, a background reader collects its output lines, and after each
 * key Wait polls only the lines printed since then for a full 20-row board or the win text. The
 * tests read marker and target positions from that board with Find and compare them after key
 * sequences in which 8, 5, 4 and 6 step up, down, left and right.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Snakeeee.Tests
{
    // Plays the built game in a pseudo-terminal as a player does; a board reads back as its 400 cells in order.
    class Game : IDisposable
    {
        /// <summary>
        /// A board row is twenty single digits, each followed by a space, at the end of a line, so
        /// text before the row on the same line does not stop a match.
        /// </summary>
        static readonly Regex Row = new Regex(@"(\d ){20}$");
        readonly List<string> lines = new List<string>();
        readonly Process process;
        public string First;
        public string Board;

        Game()
        {
            // script gives the game a terminal of its own, and -e passes the game's exit code
            // through, which End reads.
            var info = new ProcessStartInfo("script", $"-qfec \"dotnet {AppContext.BaseDirectory}Snakeeee.dll\" /dev/null")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            info.Environment["TERM"] = "xterm";
            process = Process.Start(info);
            process.OutputDataReceived += (sender, e) =>
            {
                lock (lines)
                {
                    // The handler runs on another thread, hence the lock. Escape sequences are
                    // stripped so Row can match the bare digits, and a null line is stored as
                    // empty.
                    lines.Add(Regex.Replace(e.Data ?? "", @"\x1b(\[[0-9;?]*)?[A-Za-z=>]", ""));
                }
            };
            process.BeginOutputReadLine();
        }

        // Shows the start with a key that does not move; a game won at that key is started again.
        public static Game Start()
        {
            while (true)
            {
                var game = new Game();
                game.First = game.Wait(0);
                if (game.Key("a") != null)
                {
                    return game;
                }
                game.Dispose();
            }
        }

        // Sends the keys one by one and returns the board printed after the last, or null once the game is won.
        public string Key(string keys)
        {
            foreach (char key in keys)
            {
                int from;
                lock (lines)
                {
                    // Counting lines before sending lets Wait ignore boards printed before this
                    // key.
                    from = lines.Count;
                }
                Send(key);
                Board = Wait(from);
            }
            return Board;
        }

        void Send(char key)
        {
            process.StandardInput.Write(key);
            process.StandardInput.Flush();
        }

        string Wait(int from)
        {
            // Polls every 20 ms for up to 30 seconds, and the win text wins over a board found in
            // the same lines.
            for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 30; Thread.Sleep(20))
            {
                lock (lines)
                {
                    var shown = lines.Skip(from).ToList();
                    if (shown.Any(line => line.Contains("you wooon!!1!")))
                    {
                        return null;
                    }
                    var rows = shown.Select(line => Row.Match(line)).Where(row => row.Success).ToList();
                    if (rows.Count == 20)
                    {
                        // The rows joined without spaces give 400 cells in row-major order.
                        return string.Concat(rows.Select(row => row.Value.Replace(" ", "")));
                    }
                }
            }
            lock (lines)
            {
                throw new TimeoutException(string.Join("\n", lines));
            }
        }

        // Row and column of the one cell that holds the value.
        public (int, int) Find(char value)
        {
            Assert.Equal(1, Board.Count(cell => cell == value));
            int cell = Board.IndexOf(value);
            // Cell 47, for example, is row 2, column 7.
            return (cell / 20, cell % 20);
        }

        // Sends a key and returns the exit code of the game that it ends.
        public int End(char key)
        {
            Send(key);
            Assert.True(process.WaitForExit(30000));
            return process.ExitCode;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // true kills the whole process tree, so the game under script goes too.
                process.Kill(true);
            }
            process.Dispose();
        }
    }

    public class GameTests
    {
        [Fact]
        public void StartShowsEmptyBoardThenMarkerAndTarget()
        {
            using var game = Game.Start();
            // Before the first key every cell is 0; after it exactly one 1 and one 4 appear.
            Assert.Equal(new string('0', 400), game.First);
            Assert.Equal(398, game.Board.Count(cell => cell == '0'));
            game.Find('1');
            game.Find('4');
        }

        [Fact]
        public void KeysMoveMarkerOneCell()
        {
            using var game = Game.Start();
            var (row, column) = game.Find('1');
            var target = game.Find('4');
            // Each pair steps away and back on the side that, in the usual case, avoids an edge
            // and the target, so no step wraps or wins; x must then leave both in place. A marker
            // at (0, 5) with a distant target gives 64, 58, x.
            string keys = (column < 19 && target != (row, column + 1) ? "64" : "46")
                + (row > 0 && target != (row - 1, column) ? "85" : "58") + "x";
            foreach (char key in keys)
            {
                row += key == '8' ? -1 : key == '5' ? 1 : 0;
                column += key == '4' ? -1 : key == '6' ? 1 : 0;
                game.Key(key.ToString());
                Assert.Equal((row, column), game.Find('1'));
                Assert.Equal(target, game.Find('4'));
            }
        }

        [Fact]
        public void MarkerWrapsRoundEdges()
        {
            using var game = Game.Start();
            var (row, column) = game.Find('1');
            var (targetRow, targetColumn) = game.Find('4');
            // Leaving the target's row keeps the rightward run from landing on it.
            if (row == targetRow)
            {
                game.Key(row < 19 ? "5" : "8");
            }
            (row, column) = game.Find('1');
            // From column 15, five presses pass column 19 and wrap to 0.
            game.Key(new string('6', 20 - column));
            Assert.Equal((row, 0), game.Find('1'));
            // Stepping to column 1 keeps the upward run off a target in column 0.
            if (targetColumn == 0)
            {
                game.Key("6");
            }
            (row, column) = game.Find('1');
            // From row 3, four presses pass row 0 and wrap to row 19.
            game.Key(new string('8', row + 1));
            Assert.Equal((19, column), game.Find('1'));
        }

        [Fact]
        public void ReachingTargetWinsAndNextKeyEnds()
        {
            using var game = Game.Start();
            var (row, column) = game.Find('1');
            var (targetRow, targetColumn) = game.Find('4');
            // One count of each pair is zero. Marker (2, 5) and target (7, 3) give 55555 then 44,
            // a path that wraps at no edge and meets the target only at its last step.
            string keys = new string('5', Math.Max(targetRow - row, 0)) + new string('8', Math.Max(row - targetRow, 0))
                + new string('6', Math.Max(targetColumn - column, 0)) + new string('4', Math.Max(column - targetColumn, 0));
            // Key yields null once the win text appears, and the following key must make the game
            // exit with code 0.
            Assert.Null(game.Key(keys));
            Assert.Equal(0, game.End('q'));
        }
    }
}
