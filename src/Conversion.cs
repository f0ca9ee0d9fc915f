/*
 * Formats large numbers for display with unit suffixes and multiplies decimal strings digit by
 * digit. StringUnit keeps a thousands comma and drops three digits per unit, StringUnitBrick keeps
 * only the leading group, and StringMultWithDot multiplies without floating-point loss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Conversion : MonoBehaviour
{
    /// <summary>
    /// The "##" format rounds the float to a whole number, and the string length picks the unit: up
    /// to 3 digits is returned as is, 4 to 6 gets a comma, and each further 3 digits drops a group
    /// and adds the next letter; e.g. 1234567 has 7 digits, loses "567" and gets a comma after the
    /// first digit, giving "1,234K". Strings longer than 30 characters return an empty string.
    /// </summary>
    public static string StringUnit(float valuefloat)
    {
        string valuestring = valuefloat.ToString("##");
        int lenstring = valuestring.Length;
        if (lenstring <= 6)
        {
            if (lenstring <= 3)
            {
                return (valuestring);
            }
            return (valuestring.Insert(lenstring - 3, ","));
        }
        else if (lenstring <= 9)
        {
            valuestring = valuestring.Remove(lenstring - 3, 3);
            return (valuestring.Insert(lenstring - 6, ",") + "K");
        }
        else if (lenstring <= 12)
        {
            valuestring = valuestring.Remove(lenstring - 6, 6);
            return (valuestring.Insert(lenstring - 9, ",") + "M");
        }
        else if (lenstring <= 15)
        {
            valuestring = valuestring.Remove(lenstring - 9, 9);
            return (valuestring.Insert(lenstring - 12, ",") + "B");
        }
        else if (lenstring <= 18)
        {
            valuestring = valuestring.Remove(lenstring - 12, 12);
            return (valuestring.Insert(lenstring - 15, ",") + "T");
        }
        else if (lenstring <= 21)
        {
            valuestring = valuestring.Remove(lenstring - 15, 15);
            return (valuestring.Insert(lenstring - 18, ",") + "P");
        }
        else if (lenstring <= 24)
        {
            valuestring = valuestring.Remove(lenstring - 18, 18);
            return (valuestring.Insert(lenstring - 21, ",") + "E");
        }
        else if (lenstring <= 27)
        {
            valuestring = valuestring.Remove(lenstring - 21, 21);
            return (valuestring.Insert(lenstring - 24, ",") + "Z");
        }
        else if (lenstring <= 30)
        {
            valuestring = valuestring.Remove(lenstring - 24, 24);
            return (valuestring.Insert(lenstring - 27, ",") + "Y");
        }
        else
        {
            return ("");
        }
    }

    /// <summary>
    /// Same length bands, but every digit past the leading group is removed and no comma is added;
    /// e.g. 1234567 becomes "1M". Values strictly between 0 and 1 show as "1".
    /// </summary>
    public static string StringUnitBrick(float valuefloat)
    {
        string valuestring = valuefloat.ToString("##");
        int lenstring = valuestring.Length;
        if (valuefloat < 1 && valuefloat > 0)
        {
            return "1";
        }
        if (lenstring <= 3)
        {
            return valuestring;
        }
        else if (lenstring <= 6)
        {
            valuestring = valuestring.Remove(lenstring - 3, 3) + "K";
            return valuestring;
        }
        else if (lenstring <= 9)
        {
            valuestring = valuestring.Remove(lenstring - 6, 6) + "M";
            return valuestring;
        }
        else if (lenstring <= 12)
        {
            valuestring = valuestring.Remove(lenstring - 9, 9) + "B";
            return valuestring;
        }
        else if (lenstring <= 15)
        {
            valuestring = valuestring.Remove(lenstring - 12, 12) + "T";
            return valuestring;
        }
        else if (lenstring <= 18)
        {
            valuestring = valuestring.Remove(lenstring - 15, 15) + "P";
            return valuestring;
        }
        else if (lenstring <= 21)
        {
            valuestring = valuestring.Remove(lenstring - 18, 18) + "E";
            return valuestring;
        }
        else if (lenstring <= 24)
        {
            valuestring = valuestring.Remove(lenstring - 21, 21) + "Z";
            return valuestring;
        }
        else if (lenstring <= 27)
        {
            valuestring = valuestring.Remove(lenstring - 24, 24) + "Y";
            return valuestring;
        }
        else if (lenstring <= 30)
        {
            valuestring = valuestring.Remove(lenstring - 27, 27) + "aa";
            return valuestring;
        }
        else
        {
            return ("");
        }
    }

    /// <summary>
    /// Digits are kept as character codes and turned into values by subtracting 48; da and db count
    /// the digits after each point and stay -1 when there is none. The product is built by long
    /// multiplication into cc with carries, then written out with the point placed from the right.
    /// E.g. "1.5" times "2": digits 15 and 2, da 1, cc is 0,3,0, p skips one zero, the output is
    /// "3.0", returned as "3".
    /// </summary>
    public static string StringMultWithDot(string a, string b)
    {
        char[] c = a.ToCharArray();
        char[] d = b.ToCharArray();
        int la = c.Length;
        int lb = d.Length;
        int da = -1;
        int db = -1;
        int[] aa = new int[la + lb];
        int[] bb = new int[la + lb];
        int ai = 0;
        for (int i = 0; i < la; i++)
        {
            if (c[i] == '.')
            {
                da++;
                // The point takes no slot in aa, so the write position steps back and the next
                // digit overwrites that slot.
                ai--;
            }
            else
            {
                if (da != -1) da++;
                aa[ai] = System.Convert.ToInt32(c[i]);
            }
            ai++;
        }
        ai = 0;
        for (int i = 0; i < lb; i++)
        {
            if (d[i] == '.')
            {
                db++;
                ai--;
            }
            else
            {
                if (db != -1) db++;
                bb[ai] = System.Convert.ToInt32(d[i]);
            }
            ai++;
        }
        // From here la and lb count digits only, matching the filled parts of aa and bb.
        if (da != -1) la = la - 1;
        if (db != -1) lb = lb - 1;
        // The product has as many decimal places as both inputs together, so the point position is
        // their sum; an input without a point has none.
        da = (da == -1 ? 0 : da) + (db == -1 ? 0 : db);
        int[] cc = new int[la + lb];
        for (int ii = la - 1; ii >= 0; ii--)
        {
            for (int ij = lb - 1; ij >= 0; ij--)
            {
                cc[ii + ij + 1] = cc[ii + ij + 1] + (aa[ii] - 48) * (bb[ij] - 48);
                // The digit product goes into cell ii+ij+1 and its carry moves one cell up at
                // once.
                cc[ii + ij] = cc[ii + ij] + cc[ii + ij + 1] / 10;
                cc[ii + ij + 1] = cc[ii + ij + 1] % 10;
            }
        }
        int p = 0;
        // Leading zeros are skipped up to the last digit before the point, which always stays.
        while (p < la + lb - da - 1 && cc[p] == 0) p++;
        char[] dd = new char[la + lb + 2];
        int index = 0;
        int tag = 0;
        int q = p;
        while (q < la + lb)
        {
            // index counts characters written; the point goes after la+lb-p-da digits, and q is
            // held back one step so no digit is skipped.
            if (index == la + lb - p - da)
            {
                dd[tag] = '.';
                q--;
            }
            else
            {
                dd[tag] = System.Convert.ToString(cc[q])[0];
            }
            tag++;
            q++;
            index++;
        }
        // The part after the point is dropped, so the result is truncated, not rounded. Only the
        // tag characters written count; the rest of dd is unused.
        return new string(dd, 0, tag).Split(new char[] { '.' })[0];
    }

    /// <summary>
    /// Returns true when a is greater than or equal to b, with no tolerance.
    /// </summary>
    public static bool FloatCompare(float a, float b)
    {
        if (a >= b)
        {
            return true;
        }
        return false;
    }
}
