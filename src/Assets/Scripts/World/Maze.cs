/*
 * Builds a random maze as an int grid whose interior cells end up 1 for path and 0 for wall.
 * GenerateMaze works in passes over one array that has a one-cell ring of zeros around the xSize
 * by ySize interior. It scatters small crosses of path cells, then joins or deletes dangling arms,
 * and regenerates if nothing survived. Finally it floods outward from a start cell and keeps only
 * the cells that the flood reaches. Codes 1 to 5 mark a cross centre and its arms, 10 marks joined
 * cells, and values from 100 up hold flood distances; all are collapsed to 0 or 1 before
 * returning.
 */
using UnityEngine;

public class Maze : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last Maze component that ran Awake, and it is null before
    /// any has.
    /// </summary>
    public static Maze instance;

    public int currentLevel;

    void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// The Range attributes limit these to 5..1000 in the inspector, but GenerateMaze(tamX, tamY)
    /// writes its arguments into them without that limit.
    /// </summary>
    [Range(5, 1000)]
    public int xSize = 48;
    [Range(5, 1000)]
    public int ySize = 48;

    /// <summary>
    /// Runs the generator with the current inspector sizes.
    /// </summary>
    [ContextMenu("Generate Maze")]
    public int[,] GenerateMaze()
    {
        return GenerateMaze(xSize, ySize);
    }

    /// <summary>
    /// Returns an array of size (tamX + 2, tamY + 2). The maze occupies indices 1..tamX and
    /// 1..tamY, and the outer ring is 0 on return. Every random choice comes from
    /// UnityEngine.Random, so the output follows that shared random state.
    /// </summary>
    public int[,] GenerateMaze(int tamX, int tamY)
    {
        // ran is drawn from [0, 1000 - 120) = [0, 880) and only values 0..14 place anything, so
        // each eligible cell starts a cross with chance 15/880, about 1.7%. Raising chanceToCon
        // shrinks the range and makes crosses denser.
        int chanceToCon = 120;
        xSize = tamX;
        ySize = tamY;
        int[,] grid;
        bool controlIfGeneratedPath;
        int startPointX, startPointY;

        //aqui ya empieza a generar
        do
        {
            // A fresh zeroed array on every retry. The extra row and column on each side keep
            // every ±1 neighbour read of an interior cell inside the array.
            grid = new int[xSize + 2, ySize + 2];
            // The start falls in the middle third of each axis, shifted by one for the border;
            // with xSize 48, Random.Range(16, 32) + 1 gives 17..32.
            startPointX = Random.Range(xSize / 3, 2 * xSize / 3) + 1;
            startPointY = Random.Range(ySize / 3, 2 * ySize / 3) + 1;
            // The start is a full cross: 1 at the centre, and 2, 3, 4, 5 on the cells at y - 1, x
            // + 1, y + 1 and x - 1. Every later cross uses the same codes, and the repair pass
            // reads an arm's code to know which way it points.
            grid[startPointX, startPointY] = 1;
            grid[startPointX, startPointY - 1] = 2;
            grid[startPointX + 1, startPointY] = 3;
            grid[startPointX, startPointY + 1] = 4;
            grid[startPointX - 1, startPointY] = 5;
            for (int i = 1; i <= xSize; i++)
            {
                for (int j = 1; j <= ySize; j++)
                {
                    // A cross is only started where the cell and its four orthogonal neighbours
                    // are all still 0. New crosses therefore never overwrite an existing centre or
                    // arm, though their arms can end up touching other crosses.
                    if (grid[i, j] == 0 && grid[i, j - 1] == 0 && grid[i + 1, j] == 0 && grid[i, j + 1] == 0 && grid[i - 1, j] == 0)
                    {
                        // The ran cases set the centre plus a subset of arms. Case 0 sets all four
                        // arms; cases 1..4 each leave out one arm (2, 3, 4, 5 in that order);
                        // cases 5..10 set two arms and 11..14 a single arm. Any other value leaves
                        // the cell empty.
                        int ran = Random.Range(0, 1000 - chanceToCon);
                        if (ran == 0)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i + 1, j] = 3;
                            grid[i, j + 1] = 4;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 1)
                        {
                            grid[i, j] = 1;
                            grid[i + 1, j] = 3;
                            grid[i, j + 1] = 4;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 2)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i, j + 1] = 4;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 3)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i + 1, j] = 3;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 4)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i + 1, j] = 3;
                            grid[i, j + 1] = 4;
                        }
                        if (ran == 5)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i + 1, j] = 3;
                        }
                        if (ran == 6)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i, j + 1] = 4;
                        }
                        if (ran == 7)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 8)
                        {
                            grid[i, j] = 1;
                            grid[i + 1, j] = 3;
                            grid[i, j + 1] = 4;
                        }
                        if (ran == 9)
                        {
                            grid[i, j] = 1;
                            grid[i + 1, j] = 3;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 10)
                        {
                            grid[i, j] = 1;
                            grid[i, j + 1] = 4;
                            grid[i - 1, j] = 5;
                        }
                        if (ran == 11)
                        {
                            grid[i, j] = 1;
                            grid[i, j - 1] = 2;
                        }
                        if (ran == 12)
                        {
                            grid[i, j] = 1;
                            grid[i + 1, j] = 3;
                        }
                        if (ran == 13)
                        {
                            grid[i, j] = 1;
                            grid[i, j + 1] = 4;
                        }
                        if (ran == 14)
                        {
                            grid[i, j] = 1;
                            grid[i - 1, j] = 5;
                        }
                    }

                    // Arms written into the border ring by cells on the first or last row or
                    // column are reset to 0 straight after that cell, which keeps the ring empty
                    // for the later passes.
                    if (i == 1)
                        grid[i - 1, j] = 0;
                    if (j == 1)
                        grid[i, j - 1] = 0;
                    if (i == xSize)
                        grid[i + 1, j] = 0;
                    if (j == ySize)
                        grid[i, j + 1] = 0;
                }
            }

            //borro caminos colgantes
            for (int i = 1; i <= xSize; i++)
            {
                for (int j = 1; j <= ySize; j++)
                {
                    // Arm 2 belongs to the centre at (i, j + 1) and points toward lower j. If the
                    // cell beyond it, (i, j - 1), is empty, the arm dangles. The search then looks
                    // for an arm of another direction (3, 4 or 5) in row j - f, across columns i -
                    // f..i + f, for f from 2 up to ySize / 2.
                    if (grid[i, j] == 2)
                    {
                        //miro si desde aqui puedo hacer un camino de 0 a otro número
                        for (int f = 2; f <= ySize / 2; f++)
                        {
                            for (int dir = -f; dir <= f; dir++)
                            {//i es número de columna, es decir x, j-f es un desplazamiento por la columna de la z
                                // The bounds keep the probed cell inside the array. Once the arm
                                // has been joined, (i, j - 1) is no longer 0, so the rest of the
                                // search does nothing.
                                if (grid[i, j - 1] == 0 && j - f > -1 && i + dir > -1 && i + dir < xSize)
                                {
                                    // Example: arm 2 at (10, 20) with (10, 19) empty; at f = 2,
                                    // row 18 is probed at columns 8..12. If (11, 18) holds 3, the
                                    // arm, the cell beyond it and the target become 10, and the
                                    // walk joins (10, 19) to (11, 18) through either (10, 18) or
                                    // (11, 19).
                                    if (grid[i + dir, j - f] == 3 || grid[i + dir, j - f] == 4 || grid[i + dir, j - f] == 5)
                                    {
                                        //hago un camino de números 10 para que no me lo borre en la comprobacion de camino falso
                                        grid[i, j] = 10;
                                        // 10 is not an arm code, so the erase step below and the
                                        // later arm branches leave these cells alone.
                                        grid[i + dir, j - f] = 10;
                                        grid[i, j - 1] = 10;

                                        //x es un desplazamiento por la fila de la x
                                        int x = 0;
                                        int y = 0; //esto no lo puedo jugar en el do, i lo variaria //y es en desplazamiento por la columna z
                                        int idc = 0; //idc es la condicion del e while para que salga cuando se hayan alineado el objetivo y el origen
                                                     //y no haya calles colgantes

                                        do
                                        {
                                            // Random walk from the cell beyond the arm, with
                                            // offsets x = 0 and y = 0. p = 0 steps one further
                                            // toward lower j while y stays above -f; p = 1 steps
                                            // one column toward dir. Only cells that were 0 become
                                            // 10, so cells crossed that already hold codes keep
                                            // them.
                                            int p = Random.Range(0, 2);
                                            //esto de aqui es el control de q no salga fuera del cuadrado unicamente
                                            //hago el camino hacia el numero que encuentre en esta opcion
                                            if (p == 0 && y - 1 > -f)
                                            {
                                                y--;
                                                if (grid[i + x, j - 1 + y] == 0)
                                                {
                                                    grid[i + x, j - 1 + y] = 10;
                                                }
                                            }
                                            //y en esta opcion

                                            if (p == 1 && x < dir)
                                            {
                                                x++;
                                                if (grid[i + x, j - 1 + y] == 0)
                                                {
                                                    grid[i + x, j - 1 + y] = 10;
                                                }
                                            }
                                            if (p == 1 && x > dir)
                                            {
                                                x--;
                                                if (grid[i + x, j - 1 + y] == 0)
                                                {
                                                    grid[i + x, j - 1 + y] = 10;
                                                }
                                            }
                                            // The walk stops once it stands on the target cell (y
                                            // == -f + 1, x == dir); every move goes toward it and
                                            // never past it, so it gets there.
                                            if ((y == -f && x == dir - 1) || (y == -f && x == dir + 1) || (y == -f + 1 && x == dir))
                                            { 
                                                idc = 1; //ya estan i y alineadas, asique salgo del while
                                            }

                                        } while (idc != 1);
                                    }
                                }

                                // This holds only on the last probe (f == ySize / 2 and dir == f).
                                // If the arm was never joined and nothing lies beyond it, the arm
                                // is erased. An arm whose next cell already holds path is kept.
                                if (grid[i, j - 1] == 0 && grid[i, j] != 10 && f == ySize / 2 && dir == f) //no es falso camino, borro el 2
                                {
                                    grid[i, j] = 0;
                                }

                                // With the arm gone, its centre (i, j + 1) is erased too when its
                                // other three neighbours are all empty, so no lone centre is left.
                                if (grid[i, j] == 0 && grid[i, j + 1] == 1 && grid[i + 1, j + 1] == 0 && grid[i, j + 2] == 0 && grid[i - 1, j + 1] == 0)
                                {
                                    grid[i, j + 1] = 0;
                                }


                            }
                        }
                    }
                    // Arm 3 mirrors arm 2 along +i. Its centre is at (i - 1, j); it searches
                    // column i + f for codes 2, 4 or 5 across rows j - f..j + f, with f up to
                    // xSize / 2. It walks from (i + 1, j) and erases itself and a bare centre the
                    // same way.
                    if (grid[i, j] == 3)
                    {
                        for (int f = 2; f <= xSize / 2; f++)
                        {
                            for (int dir = -f; dir <= f; dir++)
                            {
                                if (grid[i + 1, j] == 0 && i + f < xSize && j + dir > -1 && j + dir < ySize)
                                {
                                    if (grid[i + f, j + dir] == 2 || grid[i + f, j + dir] == 4 || grid[i + f, j + dir] == 5)
                                    {
                                        //hago un camino de números 10 para que no me lo borre en la comprobacion de camino falso
                                        grid[i, j] = 10;
                                        grid[i + f, j + dir] = 10;
                                        grid[i + 1, j] = 10;

                                        int x = 0;
                                        int y = 0;
                                        int idc = 0;

                                        do
                                        {

                                            int p = Random.Range(0, 2);
                                            // Here x moves along +i and stops one short of f, so
                                            // the walk ends on the target at (i + f, j + dir).
                                            if (p == 0 && x + 1 < f)
                                            {
                                                x++;
                                                if (grid[i + 1 + x, j + y] == 0)
                                                {
                                                    grid[i + 1 + x, j + y] = 10;
                                                }
                                            }
                                            if (p == 1 && y < dir)
                                            {
                                                y++;
                                                if (grid[i + 1 + x, j + y] == 0)
                                                {
                                                    grid[i + 1 + x, j + y] = 10;
                                                }
                                            }
                                            if (p == 1 && y > dir)
                                            {
                                                y--;
                                                if (grid[i + 1 + x, j + y] == 0)
                                                {
                                                    grid[i + 1 + x, j + y] = 10;
                                                }
                                            }

                                            if ((x == f && y == dir - 1) || (x == f && y == dir + 1) || (x == f - 1 && y == dir))
                                            {
                                                idc = 1;
                                            }


                                        } while (idc != 1);
                                    }
                                }
                                // Same last-probe erase as for arm 2, with xSize / 2 as the final
                                // distance.
                                if (grid[i + 1, j] == 0 && grid[i, j] != 10 && f == xSize / 2 && dir == f) //no es falso camino, borro el 3
                                {
                                    grid[i, j] = 0;
                                }

                                // Bare-centre check for the centre at (i - 1, j) and its three
                                // other neighbours.
                                if (grid[i, j] == 0 && grid[i - 1, j] == 1 && grid[i - 1, j + 1] == 0 && grid[i - 2, j] == 0 && grid[i - 1, j - 1] == 0)
                                {
                                    grid[i - 1, j] = 0;
                                }

                            }
                        }
                    }
                    // Arm 4 mirrors arm 2 along +j. Its centre is at (i, j - 1), its targets are
                    // codes 2, 3 or 5 in row j + f, and its walk runs from (i, j + 1) and ends on
                    // (i + dir, j + f).
                    if (grid[i, j] == 4)
                    {
                        for (int f = 2; f <= ySize / 2; f++)
                        {
                            for (int dir = -f; dir <= f; dir++)
                            {
                                if (grid[i, j + 1] == 0 && j + f < ySize && i + dir > -1 && i + dir < xSize)
                                {
                                    if (grid[i + dir, j + f] == 2 || grid[i + dir, j + f] == 3 || grid[i + dir, j + f] == 5)
                                    {
                                        //hago un camino de números 10 para que no me lo borre en la comprobacion de camino falso
                                        grid[i, j] = 10;
                                        grid[i + dir, j + f] = 10;
                                        grid[i, j + 1] = 10;

                                        int x = 0;
                                        int y = 0;
                                        int idc = 0;

                                        do
                                        {
                                            int p = Random.Range(0, 2);
                                            if (p == 0 && y + 1 < f)
                                            {
                                                y++;
                                                if (grid[i + x, j + 1 + y] == 0)
                                                {
                                                    grid[i + x, j + 1 + y] = 10;
                                                }
                                            }
                                            if (p == 1 && x < dir)
                                            {
                                                x++;
                                                if (grid[i + x, j + 1 + y] == 0)
                                                {
                                                    grid[i + x, j + 1 + y] = 10;
                                                }
                                            }
                                            if (p == 1 && x > dir)
                                            {
                                                x--;
                                                if (grid[i + x, j + 1 + y] == 0)
                                                {
                                                    grid[i + x, j + 1 + y] = 10;
                                                }
                                            }
                                            if ((y == f && x == dir - 1) || (y == f && x == dir + 1) || (y == f - 1 && x == dir))
                                            {
                                                idc = 1;
                                            }


                                        } while (idc != 1);
                                    }
                                }

                                // Same last-probe erase, with ySize / 2 as the final distance.
                                if (grid[i, j + 1] == 0 && grid[i, j] != 10 && f == ySize / 2 && dir == f) //no es falso camino, borro el 4
                                {
                                    grid[i, j] = 0;
                                }

                                if (grid[i, j] == 0 && grid[i, j - 1] == 1 && grid[i + 1, j - 1] == 0 && grid[i, j - 2] == 0 && grid[i - 1, j - 1] == 0)
                                {
                                    grid[i, j - 1] = 0;
                                }

                            }
                        }
                    }
                    // Arm 5 mirrors arm 3 along -i. Its centre is at (i + 1, j), its targets are
                    // codes 2, 3 or 4 in column i - f, and its walk runs from (i - 1, j) and ends
                    // on (i - f, j + dir).
                    if (grid[i, j] == 5)
                    {
                        for (int f = 2; f <= xSize / 2; f++)
                        {
                            for (int dir = -f; dir <= f; dir++)
                            {
                                if (grid[i - 1, j] == 0 && i - f > -1 && j + dir > -1 && j + dir < ySize)
                                {
                                    if (grid[i - f, j + dir] == 2 || grid[i - f, j + dir] == 3 || grid[i - f, j + dir] == 4)
                                    {
                                        //hago un camino de números 10 para que no me lo borre en la comprobacion de camino falso
                                        grid[i, j] = 10;
                                        grid[i - f, j + dir] = 10;
                                        grid[i - 1, j] = 10;

                                        int x = 0;
                                        int y = 0;
                                        int idc = 0;

                                        do
                                        {
                                            int p = Random.Range(0, 2);
                                            if (p == 0 && x - 1 > -f)
                                            {
                                                x--;
                                                if (grid[i - 1 + x, j + y] == 0)
                                                {
                                                    grid[i - 1 + x, j + y] = 10;
                                                }
                                            }
                                            if (p == 1 && y < dir)
                                            {
                                                y++;
                                                if (grid[i - 1 + x, j + y] == 0)
                                                {
                                                    grid[i - 1 + x, j + y] = 10;
                                                }
                                            }
                                            if (p == 1 && y > dir)
                                            {
                                                y--;
                                                if (grid[i - 1 + x, j + y] == 0)
                                                {
                                                    grid[i - 1 + x, j + y] = 10;
                                                }
                                            }
                                            if ((x == -f && y == dir - 1) || (x == -f && y == dir + 1) || (x == -f + 1 && y == dir))
                                            {
                                                idc = 1;
                                            }


                                        } while (idc != 1);
                                    }
                                }

                                // Same last-probe erase, with xSize / 2 as the final distance.
                                if (grid[i - 1, j] == 0 && grid[i, j] != 10 && f == xSize / 2 && dir == f) //no es falso camino, borro el 5
                                {
                                    grid[i, j] = 0;
                                }

                                if (grid[i, j] == 0 && grid[i + 1, j] == 1 && grid[i + 1, j + 1] == 0 && grid[i + 2, j] == 0 && grid[i + 1, j - 1] == 0)
                                {
                                    grid[i + 1, j] = 0;
                                }

                            }
                        }
                    }

                }
            }


            //probando ya que no es calle utopica,
            controlIfGeneratedPath = false; //para asegurarme que la calle principal es una calle realmente
            // If the repair pass erased every interior cell, controlIfGeneratedPath stays false
            // and the whole grid is rebuilt with a new start. The scan stops at the first nonzero
            // cell.
            for (int i = 1; i <= xSize; i++)
            {
                for (int j = 1; j <= ySize; j++)
                {
                    if (!controlIfGeneratedPath && grid[i, j] != 0)
                    {
                        controlIfGeneratedPath = true;
                        break;
                    }
                }
                if (controlIfGeneratedPath)
                    break;
            }

        } while (!controlIfGeneratedPath);
        //se salva aqui solo cuando se ha generado una calle de verdad

        if (grid[startPointX, startPointY] == 0)
        {
            // The start cross may have been erased during repair. A new start is then drawn from
            // 1..xSize by 1..ySize until it lands on a nonzero cell, and the retry loop above
            // guarantees such a cell exists.
            do
            {
                startPointX = Random.Range(1, xSize + 1);
                startPointY = Random.Range(1, ySize + 1);
            } while (grid[startPointX, startPointY] == 0);
        }
        //sectorizar
        grid[startPointX, startPointY] = 100;

        // Flood labels start here: the start holds 100 and its nonzero neighbours hold 101. Labels
        // are 100 or more so they cannot be confused with the path codes 1..10.
        if (grid[startPointX, startPointY - 1] != 0)
        {
            grid[startPointX, startPointY - 1] = 101;
        }

        if (grid[startPointX + 1, startPointY] != 0)
        {
            grid[startPointX + 1, startPointY] = 101;
        }
        if (grid[startPointX, startPointY + 1] != 0)
        {
            grid[startPointX, startPointY + 1] = 101;
        }
        if (grid[startPointX - 1, startPointY] != 0)
        {
            grid[startPointX - 1, startPointY] = 101;
        }

        // Each pass finds cells labelled pos - 1 and gives pos to their unlabelled path neighbours
        // (values 1..99), so every label equals 100 plus the step distance from the start. Cells
        // labelled during a pass hold pos, not pos - 1, so they are not expanded in that same
        // pass.
        int pos = 101;
        int conApply;
        do
        {
            pos++;
            // conApply stays 1 only when no cell held pos - 1, which ends the flood. Example: a
            // straight run 100, 101, 102, 103 is expanded in passes pos = 102..104, and the pass
            // with pos = 105 finds no 104 and stops.
            conApply = 1;
            for (int i = 1; i <= xSize; i++)
            {
                for (int j = 1; j <= ySize; j++)
                {
                    if (grid[i, j] == pos - 1)
                    {
                        conApply = 0;
                        if (grid[i, j - 1] > 0 && grid[i, j - 1] < 100)
                        {

                            grid[i, j - 1] = pos;
                        }
                        if (grid[i + 1, j] > 0 && grid[i + 1, j] < 100)
                        {

                            grid[i + 1, j] = pos;
                        }
                        if (grid[i, j + 1] > 0 && grid[i, j + 1] < 100)
                        {

                            grid[i, j + 1] = pos;
                        }
                        if (grid[i - 1, j] > 0 && grid[i - 1, j] < 100)
                        {

                            grid[i - 1, j] = pos;
                        }
                    }
                }
            }
        } while (conApply != 1);


        // Cells reached by the flood become 1 and everything else becomes 0, including fragments
        // not connected to the start. The returned path is therefore one 4-connected region that
        // contains the start.
        for (int i = 1; i <= xSize; i++)
        {
            for (int j = 1; j <= ySize; j++)
            {
                if (grid[i, j] >= 100)
                {
                    grid[i, j] = 1;
                }
                else
                {
                    grid[i, j] = 0;
                }

            }
        }
        return grid;
    }

    public struct Field
    {
        public int x;
        public int y;
    }
}
