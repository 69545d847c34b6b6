/*
 * Holds three integers (seed, length, count) and converts them to and from colon-separated text
 * identifiers. The series form has two parts and the collection form has three. The decode methods
 * write each parsed field into the struct as they go. A failed decode can therefore leave earlier
 * fields changed, and TryParse sets the failing field to zero.
 */
namespace CylaTec.Random
{
  using System;
  using CylaTec.Utilities;

  public struct RndParam
  {
    public Int32 seed;
    public Int32 length;
    public Int32 count;

    public String SeriesID()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      // Example: seed 7 and length 100 give "7:100"; count is left out, so series that differ only
      // in count share one ID.
      sb.Append(seed).Append(':').Append(length);

      return sb.ToString();
    }

    public String CollectionID()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      sb.Append(seed).Append(':').Append(length).Append(':').Append(count);

      return sb.ToString();
    }

    /// <summary>
    /// Needs exactly two integer tokens, such as "7:100"; count is not touched by this method.
    /// </summary>
    public Boolean DecodeSeriesID(string id)
    {
      Tokenizer tok = new Tokenizer(id, ':');

      if (!tok.HasNextToken())
      {
        return false;
      }

      if (!Int32.TryParse(tok.NextToken(), out seed))
      {
        return false;
      }

      if (!tok.HasNextToken())
      {
        return false;
      }

      if (!Int32.TryParse(tok.NextToken(), out length))
      {
        return false;
      }

      // A third token means the text is a collection ID or malformed, so it is rejected even
      // though seed and length were already overwritten.
      if (tok.HasNextToken())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Same steps as DecodeSeriesID but needs exactly three integer tokens, for example "7:100:3".
    /// </summary>
    public Boolean DecodeCollectionID(string id)
    {
      Tokenizer tok = new Tokenizer(id, ':');

      if (!tok.HasNextToken())
      {
        return false;
      }

      if (!Int32.TryParse(tok.NextToken(), out seed))
      {
        return false;
      }

      if (!tok.HasNextToken())
      {
        return false;
      }

      if (!Int32.TryParse(tok.NextToken(), out length))
      {
        return false;
      }

      if (!tok.HasNextToken())
      {
        return false;
      }

      if (!Int32.TryParse(tok.NextToken(), out count))
      {
        return false;
      }

      if (tok.HasNextToken())
      {
        return false;
      }

      return true;
    }
  }
}
