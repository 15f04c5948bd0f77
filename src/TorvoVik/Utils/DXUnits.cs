/*
 * Converts between a whole inch count and a feet-and-inches string that uses ' and " as
 * delimiters. Parsing goes through DXUtils.ConvertToInt.
 */
using System;

namespace TorvoVik.Utils
{
  public static class DXUnits
  {
    public const int InchesPerFoot = 12;
    public const char FeetDelim = '\'';
    public const char InchDelim = '\"';

    public static string FromInches(float inches)
    {
      if ((inches >= 0) && (inches < Single.MaxValue))
      {
        // The fractions are dropped: 70.5 inches gives 5 feet and 10 inches, shown as 5'10".
        int feet = (int) (inches/InchesPerFoot);
        int ins = (int) (inches%InchesPerFoot);

        return String.Format("{0}{1}{2}{3}", feet, FeetDelim, ins, InchDelim);
      }

      return "--";
    }

    public static int ToInches(string str)
    {
      int feetIdx = str.IndexOf(FeetDelim);
      int insIdx = str.IndexOf(InchDelim);

      // The feet mark needs text before it and the inch mark must come after it; anything else
      // returns -1, and 5'10" gives 70.
      if ((feetIdx > 0) && (insIdx > feetIdx))
      {
        string feetStr = str.Substring(0, feetIdx);
        string insStr = str.Substring(feetIdx+1, insIdx-(feetIdx+1));

        int feet = (int) DXUtils.ConvertToInt(feetStr);
        int ins = (int) DXUtils.ConvertToInt(insStr);

        return feet*InchesPerFoot + ins;
      }

      return -1;
    }
  }
}
