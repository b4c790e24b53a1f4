using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Lorneren
{
	/// <summary>
	/// Base of the game's data tables. A table file is a JSON array of row objects in
	/// Resources/Table/<tableName>; LoadFile hands its rows to InsertData.
	/// </summary>
	public abstract class DataTable
	{
		const string tablePath = "Table/";

		/// <summary>
		/// Reads the table and inserts its rows. The tables ship only inside Resources in this build,
		/// so fromResources false reads the same file. A missing file logs an error and inserts
		/// nothing.
		/// </summary>
		public void LoadFile(string tableName, bool fromResources)
		{
			TextAsset textAsset = Resources.Load<TextAsset>(tablePath + tableName);
			if (textAsset == null)
			{
				Debug.LogError("Table not found: " + tablePath + tableName);
				return;
			}

			List<JSONObject> datas = new List<JSONObject>();
			using (JsonDocument doc = JsonDocument.Parse(textAsset.text))
			{
				foreach (JsonElement row in doc.RootElement.EnumerateArray())
				{
					datas.Add(new JSONObject(row.Clone()));
				}
			}

			InsertData(datas);
		}

		public abstract void InsertData(List<JSONObject> datas);
	}
}
