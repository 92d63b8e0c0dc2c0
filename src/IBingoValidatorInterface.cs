/// <summary>
/// Queries a bingo card grid by row and column for numbers, daub states and special cells, plus its
/// size.
/// </summary>
public interface IBingoValidatorInterface {

    bool IsCellDaubed(int row, int column);
    int GetCellNumber(int row, int column);
    bool IsFreeDaub(int row, int column);
    bool IsInstantBingo(int row, int column);
    int GetColumnCount();
    int GetRowCount();
    bool IsSpecialBingo(int row, int column);
}
