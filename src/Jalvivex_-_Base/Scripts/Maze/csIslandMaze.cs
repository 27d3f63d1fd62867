using UnityEngine;

//Islas de vegetacion: relleno aleatorio con el porcentaje dado y unas pasadas de automata celular que lo agrupan
public class csIslandMaze
{
    int width;
    int height;
    int percent;

    int smoothPasses = 3;

    public csIslandMaze(int width, int height, int percent)
    {
        this.width = width;
        this.height = height;
        this.percent = percent;
    }

    public int[,] go()
    {
        int[,] map = new int[width, height];

        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                map[x, z] = Random.Range(0, 100) < percent ? 1 : 0;
            }
        }

        for (int i = 0; i < smoothPasses; i++)
        {
            map = Smooth(map);
        }
        return map;
    }

    //Una celda sigue con 2 vecinos o mas y nace con 5 o mas: se quitan las sueltas y se rellenan los huecos
    int[,] Smooth(int[,] map)
    {
        int[,] result = new int[width, height];

        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                int neighbours = 0;
                for (int i = x - 1; i <= x + 1; i++)
                {
                    for (int j = z - 1; j <= z + 1; j++)
                    {
                        if ((i != x || j != z) && i >= 0 && j >= 0 && i < width && j < height)
                        {
                            neighbours += map[i, j];
                        }
                    }
                }
                result[x, z] = neighbours >= (map[x, z] == 1 ? 2 : 5) ? 1 : 0;
            }
        }
        return result;
    }
}
