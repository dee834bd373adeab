/*
 * Loads a text resource and splits it into rows on carriage returns and cells on commas, for
 * derived table readers.
 */
using System;
using UnityEngine;

namespace Common
{
    public class ReadTable
    {
        protected string[][] dataArray;

        public ReadTable(string path)
        {
            TextAsset table = Resources.Load<TextAsset>(path);

            string[] dataArrayRow = table.text.Split('\r');

            dataArray = new string[dataArrayRow.Length][];
            for (int i = 0; i < dataArrayRow.Length; i++)
            {
                dataArray[i] = dataArrayRow[i].Split(',');
                // With CRLF line endings, the newline ends up at the start of each row's first
                // cell, so it is stripped here.
                dataArray[i][0] = dataArray[i][0].Replace("\n", string.Empty);
            }
        }

        public string[][] DataArray => dataArray;
    }
}
