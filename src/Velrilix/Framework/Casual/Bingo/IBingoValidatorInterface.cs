/*
 * Gives a bingo check read access to a card grid by row and column: daubed, free, instant and
 * special flags, cell numbers, grid size and whether the card is maxed out.
 */
namespace Velrilix.Framework.Casual.Bingo {
    public interface IBingoValidatorInterface {
        bool IsCellDaubed(int row, int column);
        int GetCellNumber(int row, int column);
        bool IsFreeDaub(int row, int column);
        bool IsInstantBingo(int row, int column);
        int GetColumnCount();
        int GetRowCount();
        bool IsSpecialBingo(int row, int column);
        bool IsCardMaxedOut();
    }
}
