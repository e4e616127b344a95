/*
 * Reads typed values from a DataRow column by name. Each getter returns a default ("" / 0 / 0f /
 * false) when the column does not exist or the text does not convert, so callers never get an
 * exception for a missing or malformed cell.
 */
using System;
using UnityEngine;

public static class DataRowExtension
{
    public static string GetDataString(this System.Data.DataRow row, string colName)
    {
        // Checking the column index first avoids the exception the row indexer throws for an
        // unknown column name.
        if (row.Table.Columns.IndexOf(colName) == -1) return "";

        return row[colName].ToString();
    }

    public static int GetDataInt(this System.Data.DataRow row, string colName)
    {
        if (row.Table.Columns.IndexOf(colName) == -1) return 0;

        int ret;
        // The value is parsed from its text form, so a DBNull cell (whose text is empty) or a
        // string such as "12.5" both fall back to 0.
        if (int.TryParse(row[colName].ToString(), out ret) == false) return 0;

        return ret;
    }

    public static float GetDataFloat(this System.Data.DataRow row, string colName)
    {
        if (row.Table.Columns.IndexOf(colName) == -1) return 0f;

        float ret;
        // Parses culture-independently, so the decimal separator is always a dot.
        if (float.TryParse(row[colName].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ret) == false) return 0f;

        return ret;
    }

    public static bool GetDataBool(this System.Data.DataRow row, string colName)
    {
        if (row.Table.Columns.IndexOf(colName) == -1) return false;

        // Lowercasing lets "TRUE" or "On" match. Any other text, including "yes" or an empty
        // DBNull cell, gives false.
        string str = row[colName].ToString().ToLower();

        switch (str)
        {
            case "true":
            case "on":
            case "1":
                return true;

            default:
                return false;
        }
    }
}
