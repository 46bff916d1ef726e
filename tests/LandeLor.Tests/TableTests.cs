/*
 * Tests stAbility.Create on bytes laid out like a packed table: a format id, a row count, then
 * each row's eight shorts in field order.
 */
using System.IO;
using ExcelDataStructure;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// The master tables that battle stats come from, read from their packed bytes.
	/// </summary>
	public class TableTests
	{
		/// <summary>
		/// Writes the int format id and the row count, then every short of every row, in
		/// BinaryWriter's little-endian form.
		/// </summary>
		static byte[] Ability(int formatId, params short[][] rows)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(formatId);
			w.Write(rows.Length);
			foreach (var row in rows)
				foreach (var v in row)
					w.Write(v);
			return ms.ToArray();
		}

		[Fact]
		public void AbilityRowsAreReadInFieldOrder()
		{
			var table = stAbility.Create(Ability(-980706577,
				new short[] { 7, 70, 3, 10, 20, 30, 40, 50 },
				new short[] { 8, 80, 4, -1, 0, 0, 0, 5 }));
			Assert.Equal(2, table.Length);
			Assert.Equal(7, table[0].m_id);
			Assert.Equal(3, table[0].m_work);
			Assert.Equal(50, table[0].m_param_5);
			Assert.Equal(-1, table[1].m_param_1);
			Assert.Equal(5, table[1].m_param_5);
		}

		[Fact]
		public void WrongFormatIdGivesNull()
		{
			// A different format id gives null instead of a table.
			Assert.Null(stAbility.Create(Ability(12345, new short[] { 1, 1, 1, 1, 1, 1, 1, 1 })));
		}
	}
}
