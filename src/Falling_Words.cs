/*
 * Runs a console game in which random words fall toward a catcher that the player moves with the
 * arrow keys. Main keeps all state in locals. Each frame it pushes a new colored word into the top
 * of a 20-row buffer, shifts older rows down one step, redraws the buffer, and compares the
 * padding of the catcher row with the row above it to detect a hit. A hit ends the loop.
 * ShowGameOver then prints the score and level, and StartAgainQuestion either calls Main again or
 * prints a farewell.
 */
using System;
using System.Threading;

class FallingRocks
{
   
    static void ShowGameOver(UInt16 score, byte level)//prints the game over screen
    {
        string borders = new string('-', 55);
        string gameOver = "GAME OVER \n \n";
        string subBorders = "\t";
        Console.WriteLine(subBorders + "   " + borders);
        // The first argument carries tabs and "GAME OVER" with blank lines, right-aligned to width
        // 20, before the score and level lines.
        Console.WriteLine("    {0,20} \t\t\t Your score: {1}  \n \t\t\t Your level: {2} \n", "\t\t\t" + gameOver, score, level);
        Console.WriteLine(subBorders + "   " + borders);
    }

    static void StartAgainQuestion()//asks for restart or ending the game
    {
        string borders = new string('-', 44);

        Console.Write("\t\t\t Would you like to play again? \n \t\t\t /Answer \"YES\" or \"NO\"/: ");
        string startAgain = Console.ReadLine();

        // Only "yes" in any letter case restarts; any other answer ends the program.
        if (startAgain.ToLower() == "yes")
        {
            Console.Clear();
            // Restarting is a nested call to Main, which builds fresh locals, so score, level and
            // speed start over.
            Main();
        }
        else
        {
            Console.Clear();
            Console.WriteLine("\n\n\n       \t\t" + borders + "\n");
            Console.WriteLine("\t\t$" + "\t" + "Thanks! I wish you nice day!" + "\t" + "   $" + "\t\t");
            Console.WriteLine("\n       \t\t" + borders + "\n");
        }
    }

    static void Main()//Programm starts
    {
        //Variables//
        string borders = new string('-', 53);//make a border
        string breakRow = "\n";//Declare a break row
        string subBorders = "\t";//make a sub border at the top
        Random randomWord = new Random();//random generator for words and colors
        string scoreLabel = "Score: ";//score label
        int coloumnsLength = 70;//make a row length
        int rowsLength = 20;//make a coloumn length
        UInt16 score = 0;//counting the number of rows
        byte level = 0;//Declaration of the level
        byte speedGame = 180;//declaring game speed
        bool restartGame = true;//restart of the game

        //Words//
        string[] words = new string[] { "if", "HTML", "Java", "for", "C#", "else", "switch", "PHP", "C++", "while", "CSS", "JS" };

        //Falling words//
        string[] rows = new string[rowsLength];//making a array
        int[] rowColors = new int[rowsLength];//making a array for the colors

        // middleColoumn is the catcher's left padding and middleRow its right padding; both start
        // at 35, and the key handling keeps their sum at 70.
        int middleColoumn = coloumnsLength / 2;
        int middleRow = coloumnsLength / 2;
        rows[rowsLength - 1] = new string(' ', middleColoumn) + "(0)" + new string(' ', middleRow);

        while (restartGame)
        {
            int spaceBetFirst = randomWord.Next(coloumnsLength);
            // Example: spaceBetFirst 9 gives spaceBetSecond 60 and spaceBetAll 10, so the word
            // sits after 60 spaces; the two paddings always add up to 70.
            int spaceBetSecond = coloumnsLength - spaceBetFirst - 1;
            int spaceBetAll = coloumnsLength - spaceBetSecond;
            int randomWords = randomWord.Next(words.Length);
            string fallingWords = words[randomWords];
            string start = new string(' ', spaceBetSecond);
            string end = new string(' ', spaceBetAll);
            string wordRow = start + fallingWords + end;
            rows[0] = wordRow;
            // Next(12) yields 0 to 11; 0 falls to the default White in the color switch.
            int randomConsoleColors = randomWord.Next(12);
            rowColors[0] = randomConsoleColors;

            //Moving through the middle colomn//
            if (Console.KeyAvailable)
            {
                var middleChosen = Console.ReadKey();

                if (middleChosen.Key == ConsoleKey.RightArrow)
                {

                    // Moves right by up to 3 columns while keeping at least one space of right
                    // padding; for example, middleRow 3 allows only a step of 2.
                    if (middleRow - 3 >= 1)
                    {
                        middleColoumn = middleColoumn + 3;
                        middleRow = middleRow - 3;
                    }
                    else if (middleRow - 2 >= 1)
                    {
                        middleColoumn = middleColoumn + 2;
                        middleRow = middleRow - 2;
                    }
                    else if (middleRow - 1 >= 1)
                    {
                        middleColoumn = middleColoumn + 1;
                        middleRow = middleRow - 1;
                    }

                }
                if (middleChosen.Key == ConsoleKey.LeftArrow)
                {
                    // Mirror of the right move, keeping at least one space of left padding.
                    if (middleColoumn - 3 >= 1)
                    {
                        middleColoumn = middleColoumn - 3;
                        middleRow = middleRow + 3;
                    }
                    else if (middleColoumn - 2 >= 1)
                    {
                        middleColoumn = middleColoumn - 2;
                        middleRow = middleRow + 2;
                    }
                    else if (middleColoumn - 1 >= 1)
                    {
                        middleColoumn = middleColoumn - 1;
                        middleRow = middleRow + 1;
                    }
                }
            }
            // Rebuilt each frame as 74 characters: the padding plus the four-character catcher.
            rows[rowsLength - 1] = new string(' ', middleColoumn) + "<__>" + new string(' ', middleRow);


            //Moving words from the top down//
            for (int i = rows.Length - 2; i >= 1; i--)
            {
                rows[i] = rows[i - 1];
                rowColors[i] = rowColors[i - 1];
            }

            //Printing the rows with their colors//
            for (int i = 0; i < rows.Length; i++)
            {
                switch (rowColors[i])
                {
                    case 1:
                        Console.ForegroundColor = ConsoleColor.Blue;
                        break;
                    case 2:
                        Console.ForegroundColor = ConsoleColor.Gray;
                        break;
                    case 3:
                        Console.ForegroundColor = ConsoleColor.Green;
                        break;
                    case 4:
                        Console.ForegroundColor = ConsoleColor.Red;
                        break;
                    case 5:
                        Console.ForegroundColor = ConsoleColor.Yellow;
                        break;
                    case 6:
                        Console.ForegroundColor = ConsoleColor.Magenta;
                        break;
                    case 7:
                        Console.ForegroundColor = ConsoleColor.Cyan;
                        break;
                    case 8:
                        Console.ForegroundColor = ConsoleColor.DarkGreen;
                        break;
                    case 9:
                        Console.ForegroundColor = ConsoleColor.DarkRed;
                        break;
                    case 10:
                        Console.ForegroundColor = ConsoleColor.DarkMagenta;
                        break;
                    case 11:
                        Console.ForegroundColor = ConsoleColor.DarkBlue;
                        break;
                    case 12:
                        Console.ForegroundColor = ConsoleColor.DarkYellow;
                        break;
                    default:
                        Console.ForegroundColor = ConsoleColor.White;
                        break;
                }
                // Rows not yet reached by the shift are null and print as empty lines.
                Console.WriteLine(rows[i]);
            }

            //checking the word above the catcher
            string falledWords = rows[rowsLength - 2];

            if (falledWords == null)
            {
                falledWords = "";
            }

            // TrimStart keeps the trailing spaces, so this reduces to the word's left padding
            // minus its length; an empty row gives 70.
            int spaceBetweenFalled = Math.Abs(coloumnsLength - falledWords.TrimStart().Length);
            // The trimmed catcher row is "<__>" plus middleRow spaces, so this equals
            // |middleColoumn - 4|.
            int spaceBetweenMiddle = Math.Abs(coloumnsLength - rows[rowsLength - 1].TrimStart().Length);

            // A hit is a gap 1 to 3 larger than the catcher's. Example: catcher at 35 gives 31;
            // "if" with 35 spaces before it gives 33, which is a hit.
            if (spaceBetweenMiddle + 1 == spaceBetweenFalled || spaceBetweenMiddle + 3 == spaceBetweenFalled || spaceBetweenMiddle + 2 == spaceBetweenFalled)//checking for a collision
            {
                // The rest of this frame still runs: it sleeps, clears, counts the score and
                // prints the header.
                restartGame = false;
            }

            Thread.Sleep(speedGame);
            Console.Clear();

            // Counts frames survived, including the frame with the hit.
            score++;

            // Every 50 frames; for example, score 50 gives level 1 and a sleep of 175 ms.
            if (score % 50 == 0)//increasing game speed
            {
                level++;
                speedGame -= 5;
                // one level+ speed
            }


            // Printed after the clear, so it heads the next frame's drawing; the first frame has
            // no header.
            Console.WriteLine("{0}{4}{5}{5}{2}{3} Level: {1}{4}{0}", borders, level, scoreLabel, score, breakRow, subBorders);// header
        }
        // Removes the last header before the game-over screen.
        Console.Clear();
        ShowGameOver(score, level);//showing the game over screen
        StartAgainQuestion();//adding starting again
    }
}
