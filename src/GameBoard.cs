    /*
     * Stores a grid of integers sized by the two constructor arguments and prints it to the
     * console. Boardprint writes one console line per first index, with the second index running
     * across that line, followed by a blank line.
     */
    using System;

namespace Snakeeee
{
    public class GameBoard
    {
        public int width;
        public int height;
        public int[,] board;


        public GameBoard(int Hwidth, int Vheight)
        {
           width = Hwidth;
           height = Vheight;
           board = new int[Hwidth, Vheight];
        }
        public void Boardprint()
        {       
            for (int i = 0; i < width; i++ )
            { 
                for(int j = 0; j < height; j++)
                {
                    Console.Write(board[i,j] + " ");
                }
                Console.WriteLine();
            }
            Console.WriteLine();
        }
    }
}
