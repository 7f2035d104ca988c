/*
 * Stand-in for the mobile backend server that NiftyNetwork talks to (it can't be had here): the
 * server itself, in process. Rows are kept per class in memory, seeded at start from
 * ncmb-seed.json (shipped beside this assembly). Answers come on a later frame of the host loop,
 * as a server's do. The clock is the machine's UTC clock plus ClockOffset; Down makes every call
 * answer with an NCMBException. ClockOffset and Down are set from tests only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace NCMB
{
	public static class NCMBStore
	{
		/// <summary>Moves the server's clock forward (tests only).</summary>
		public static TimeSpan ClockOffset;
		/// <summary>The server is down: the next calls answer with an NCMBException (tests only).</summary>
		public static bool Down;

		internal class Row
		{
			public string objectId;
			public DateTime createDate, updateDate;
			public Dictionary<string, object> fields = new Dictionary<string, object>();
		}

		static readonly Dictionary<string, List<Row>> sClasses = new Dictionary<string, List<Row>>();
		static int sNextId;

		internal static DateTime Now => DateTime.UtcNow + ClockOffset;

		static NCMBStore() { Reset(); }

		/// <summary>A fresh server: the rows of the seed file only, the real clock, up.</summary>
		public static void Reset()
		{
			sClasses.Clear();
			ClockOffset = TimeSpan.Zero;
			Down = false;
			var path = Path.Combine(Path.GetDirectoryName(typeof(NCMBStore).Assembly.Location), "ncmb-seed.json");
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
			using (var doc = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				foreach (var cls in doc.RootElement.EnumerateObject())
				{
					foreach (var r in cls.Value.EnumerateArray())
					{
						var row = NewRow(cls.Name);
						foreach (var f in r.EnumerateObject()) row.fields[f.Name] = FromJson(f.Value);
					}
				}
			}
		}

		static object FromJson(JsonElement v)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Number: return v.TryGetInt64(out var l) ? (object)l : v.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null: return null;
				default: return v.GetString();
			}
		}

		static Row NewRow(string className)
		{
			if (!sClasses.TryGetValue(className, out var rows)) sClasses[className] = rows = new List<Row>();
			var row = new Row { objectId = "obj" + (++sNextId), createDate = Now };
			row.updateDate = row.createDate;
			rows.Add(row);
			return row;
		}

		internal static List<Row> Rows(string className)
		{
			return sClasses.TryGetValue(className, out var rows) ? rows : new List<Row>();
		}

		/// <summary>Runs the server's work on the next frame, or answers with an error while down.</summary>
		internal static void Answer(Action work, Action<NCMBException> fail)
		{
			bool down = Down;
			Host.Later(() => { if (down) fail(new NCMBException("server is down")); else work(); });
		}

		/// <summary>Creates or updates the object's row: set fields replace, increments add to the stored value.</summary>
		internal static void Save(NCMBObject obj)
		{
			Row row = obj.mObjectId == null ? NewRow(obj.mClassName) : Rows(obj.mClassName).Find(r => r.objectId == obj.mObjectId);
			if (row == null) throw new NCMBException("no such object: " + obj.mObjectId);
			foreach (var key in obj.mDirty) row.fields[key] = obj.mFields[key];
			foreach (var inc in obj.mIncrements)
			{
				row.fields.TryGetValue(inc.Key, out var old);
				row.fields[inc.Key] = (old == null ? 0 : Convert.ToInt64(old)) + inc.Value;
			}
			row.updateDate = Now;
			obj.Load(row);
		}
	}
}
