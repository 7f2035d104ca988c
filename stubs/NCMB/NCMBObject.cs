/*
 * Stand-in for the mobile backend's client library (namespace NCMB): one row of a class
 * (NCMBObject), the error of a call (NCMBException) and a position (NCMBGeoPoint). Saving goes
 * to the in-process server, NCMBStore.
 */
using System;
using System.Collections.Generic;

namespace NCMB
{
	public class NCMBException : Exception
	{
		public NCMBException(string message) : base(message) { }
	}

	public struct NCMBGeoPoint
	{
		public double Latitude;
		public double Longitude;
	}

	public class NCMBObject
	{
		internal readonly string mClassName;
		internal string mObjectId;
		internal readonly Dictionary<string, object> mFields = new Dictionary<string, object>();
		internal readonly HashSet<string> mDirty = new HashSet<string>();
		internal readonly Dictionary<string, long> mIncrements = new Dictionary<string, long>();

		public NCMBObject(string className)
		{
			mClassName = className;
		}

		/// <summary>Time of the last save, as the server set it (UTC); null before the first save.</summary>
		public DateTime? UpdateDate { get; private set; }

		public object this[string key]
		{
			get { return mFields[key]; }
			set { mFields[key] = value; mDirty.Add(key); mIncrements.Remove(key); }
		}

		/// <summary>Adds to a number; the server adds it to the value it holds when saved.</summary>
		public void Increment(string key, long amount)
		{
			mFields.TryGetValue(key, out var old);
			mFields[key] = (old == null ? 0 : Convert.ToInt64(old)) + amount;
			if (mDirty.Contains(key)) return;
			mIncrements.TryGetValue(key, out var sum);
			mIncrements[key] = sum + amount;
		}

		public bool CheckIsDataAvailable(string key)
		{
			return mFields.ContainsKey(key);
		}

		/// <summary>Creates the row or updates it; the callback gets null or the error on a later frame.</summary>
		public void SaveAsync(Action<NCMBException> callback)
		{
			NCMBStore.Answer(() => { NCMBStore.Save(this); callback(null); }, callback);
		}

		internal void Load(NCMBStore.Row row)
		{
			mObjectId = row.objectId;
			UpdateDate = row.updateDate;
			mFields.Clear();
			foreach (var f in row.fields) mFields[f.Key] = f.Value;
			mDirty.Clear();
			mIncrements.Clear();
		}
	}
}
