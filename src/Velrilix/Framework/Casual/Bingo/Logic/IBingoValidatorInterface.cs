/*
 * Read-only grid queries by row and column, covering numbers, daub, free daub and instant bingo,
 * plus the grid size.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
	public interface IBingoValidatorInterface
	{
		bool IsCellDaubed(int row, int column);
		int GetCellNumber(int row, int column);
		bool IsFreeDaub(int row, int column);
		bool IsInstantBingo(int row, int column);
		int GetColumnCount();
		int GetRowCount();
	}
}
