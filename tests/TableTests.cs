/*
 * Feeds handmade rows to UnitTable.InsertData and checks which static list each id lands in and
 * which rows are dropped. The finally block reloads the real table, so the handmade rows do not
 * reach other tests.
 */
using System.Linq;
using Xunit;

// B1: the tables load from src/Resources and file their rows.
public class TableTests : EngineTest
{
	[Fact]
	public void UnitTableFilesRowsByIdRangeAndTheFirstRowWins()
	{
		GameConfig.Instance.Init();
		try
		{
			// Single quotes become double quotes before parsing. The two 5001 rows keep grade 1,
			// and ids 7 and 8, named "" and "null", are left out.
			new UnitTable().InsertData(new[] { "{'id':5001,'name':'a','grade':1}", "{'id':5001,'name':'b','grade':2}", "{'id':5000,'name':'s'}", "{'id':4000,'name':'e'}",
				"{'id':1000,'name':'p'}", "{'id':7,'name':''}", "{'id':8,'name':'null'}" }.Select(r => JSONObject.Parse(r.Replace('\'', '"'))).ToList());
			Assert.Equal(1, UnitTable.heorDataList[5001].grade);
			Assert.Equal(new[] { 5000 }, UnitTable.summonUnitDataList.Keys);
			Assert.Equal(new[] { 4000 }, UnitTable.enemyUnitDataList.Keys);
			Assert.Equal(new[] { 1000 }, UnitTable.playerUnitDataList.Keys); // unnamed rows are skipped
			Assert.Null(UnitTable.GetUnitData(1));
		}
		finally
		{
			UnitTable.LoadTable();
		}
	}
}
