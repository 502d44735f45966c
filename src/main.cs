/*
 * Runs the game loop. Each pass pauses 100 ms, redraws the board, blocks for one move and re-marks
 * the target, and the loop stops with a win message once the moved cell reaches the target.
 */
using System;

namespace Snakeeee
{
    class main
    {
        public static void Main()
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            gameobject game = new gameobject();
            while(true)
            {
                System.Threading.Thread.Sleep(100);
                Console.Clear();
                game.createboard.Boardprint();
                game.snakecreate();
                game.negr();

                if(game.posx2 == game.posx && game.posy2 == game.posy)
                {
                    break;
                }
            }
            Console.Clear();
            Console.WriteLine("you wooon!!1!");
            Console.ReadKey();
        }
    }
}
