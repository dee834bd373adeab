/*
 * Builds a lookup from each row's first column to its second column, parsing both as integers when
 * constructed.
 */
using System.Collections.Generic;

namespace Common
{
    public class ReadLevelTable : ReadTable
    {
        public Dictionary<int, int> orderedLevelID;

        public ReadLevelTable(string path) : base(path)
        {
            orderedLevelID = new Dictionary<int, int>();

            // Row 0 is skipped as a header row, and a repeated first-column value makes Add throw.
            for (int i = 1; i < DataArray.GetLength(0); i++)
            {
                int IdxInTable = int.Parse(DataArray[i][0]);
                int LevelID = int.Parse(DataArray[i][1]);
                orderedLevelID.Add(IdxInTable, LevelID);
            }
        }
    }
}
