/*
 * Pairs an item or chunk name with its index and converts it to and from "name[index]" text.
 * ChunkBase uses this text as item keys.
 */
using System.Text.RegularExpressions;

namespace SELNEVO.IO.Hopper.Data;

internal class IndexKey
{

  #region Constructors

  public IndexKey(string key, int index = -1)
  {
    _key = key;
    _index = index;
    return;
  }

  #endregion

  #region Properties

  public string Key => _key;

  public int Index => _index;

  #endregion

  #region Fields

  readonly string _key = "INVALID_KEY";

  readonly int _index = -1;

  /// <summary>
  /// The name group is greedy and the pattern is unanchored, so "A[0][1]" parses as name "A[0]"
  /// with index 1.
  /// </summary>
  static Regex _parser = new Regex(@"(\S*)(\[-?\d+\])");

  #endregion

  #region Methods

  public static bool TryParse(string input, out IndexKey? parsed)
  {
    parsed = null;

    if (!_parser.IsMatch(input))
    {
      return false;
    }

    var match = _parser.Match(input);

    var name = match.Groups[1].Value;

    // The brackets are stripped before parsing, e.g. "[-1]" gives -1. Digits beyond int range make
    // int.Parse throw instead of returning false.
    int index = int.Parse(match.Groups[2].Value.Trim(['[', ']']));

    parsed = new IndexKey(name, index);

    return parsed != null;
  }

  public override string ToString() => $"{_key}[{_index}]";

  #endregion

}
