using System.Collections;
using System.Collections.Generic;

namespace Common
{
    public class ReadUpgradeTable : ReadTable
    {
        public Dictionary<int, ArrayList> upgradeData;

        public ReadUpgradeTable(string path) : base(path)
        {
            upgradeData = new Dictionary<int, ArrayList>();

            // Row 0 is the header. Column 0 is the grade; the nine after it are value, cost and label
            // for power, fire rate and energy in turn.
            for (int i = 1; i < DataArray.GetLength(0); i++)
            {
                ArrayList row = new ArrayList();
                for (int j = 1; j < 10; j += 3)
                {
                    row.Add(float.Parse(DataArray[i][j]));
                    row.Add(int.Parse(DataArray[i][j + 1]));
                    row.Add(DataArray[i][j + 2]);
                }
                upgradeData.Add(int.Parse(DataArray[i][0]), row);
            }
        }
    }
}
