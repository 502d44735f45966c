/*
 * Moves a marked cell around a 20 by 20 board from keypad input and marks a fixed target cell. The
 * constructor picks random start and target cells. snakecreate clears the board, moves the current
 * cell one step, and writes 1 there, wrapping across edges. negr then writes 4 at the target.
 * Because snakecreate clears the whole board, negr has to run after it or the target disappears.
 */
using System;

namespace Snakeeee
{
    class gameobject
    {
        public GameBoard createboard = new GameBoard(20, 20);
        private Random rnd = new Random();
        public int posx; 
        public int posx2;
        public int posy;
        public int posy2;
        
        public gameobject()
        {         
            // Next(0, 20) gives 0 to 19, so every start and target cell lies on the board, and the
            // target may coincide with the start.
            this.posx =  rnd.Next(0, createboard.height);
            this.posy = rnd.Next(0, createboard.width);
            this.posx2 = rnd.Next(0, createboard.height);
            this.posy2 = rnd.Next(0, createboard.width);
        }

        public void negr()
        {
            createboard.board[posx2, posy2] = 4;
        }
        
        public void snakecreate()
        {
            Array.Clear(createboard.board,0,createboard.board.Length);
            try
            {
                // ReadKey blocks until a key is pressed. Any key other than these four numpad keys
                // or their digit keys leaves the position unchanged.
                switch(Console.ReadKey().Key)
                {
                    case ConsoleKey.D8:
                    case ConsoleKey.NumPad8:
                        posx--;
                        break;

                    case ConsoleKey.D5:
                    case ConsoleKey.NumPad5:
                        posx++;
                        break;
                        
                    case ConsoleKey.D6:
                    case ConsoleKey.NumPad6:
                        posy++;
                        break;
                        
                    case ConsoleKey.D4:
                    case ConsoleKey.NumPad4:
                        posy--;
                        break;
                }
                
                // Stepping past an edge throws here; the catch wraps the position and writes the marker.
                createboard.board[posx, posy] = 1;
            }
            catch(IndexOutOfRangeException)
            {
                 // Only one branch runs per move, since a single key changes one coordinate by
                 // one. For example, posx 0 and key 8 give posx -1, the write throws, and the last
                 // branch sets posx to 19.
                 if(posy > createboard.height - 1)
                 {
                     posy = posy - createboard.height;
                 }
                 else if(posx > createboard.width - 1)
                 {
                     posx = posx - createboard.width;
                 }
                 else if(posy < 0)
                 {
                     posy = posy + createboard.height;
                 }
                 else if(posx < 0)
                 {
                     posx = posx + createboard.width;
                 }
                 createboard.board[posx, posy] = 1;
            }
        }
    }
}
