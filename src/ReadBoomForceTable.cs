using Common;

/// <summary>
/// Loads a table through the base reader and names column indices for force values.
/// </summary>
public class ReadBoomForceTable : ReadTable
{
    /// <summary>
    /// Column 0 is left unnamed, and these constants index columns 1 through 9 of a row.
    /// </summary>
    public const int UpA = 1;

    public const int UpB = 2;

    public const int RightA = 3;

    public const int RightB = 4;

    public const int ForwardA = 5;

    public const int ForwardB = 6;

    public const int DragA = 7;

    public const int DragB = 8;

    public const int Gravity = 9;

    public ReadBoomForceTable(string path) : base(path)
    { }
}
