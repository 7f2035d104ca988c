/*
 * Stand-in for the mobile backend's client library (namespace NCMB): a query on one class of
 * rows, answered by the in-process server (NCMBStore) on a later frame. Several conditions on one
 * key are ANDed; numbers compare as numbers, strings ordinally; WhereNotEqualTo and
 * WhereNotContainedIn match rows without the key; WhereNearGeoPoint sorts the nearest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
	public class NCMBQuery<T> where T : NCMBObject
	{
		readonly string mClassName;
		readonly List<Func<NCMBStore.Row, bool>> mWhere = new List<Func<NCMBStore.Row, bool>>();
		readonly List<KeyValuePair<string, bool>> mOrder = new List<KeyValuePair<string, bool>>();	// key, descending
		List<NCMBQuery<T>> mOr;
		string mNearKey;
		NCMBGeoPoint mNearPoint;

		public int Limit { get; set; } = 100;

		public NCMBQuery(string className)
		{
			mClassName = className;
		}

		/// <summary>A query matching the rows that any of the queries matches.</summary>
		public static NCMBQuery<T> Or(List<NCMBQuery<T>> queries)
		{
			return new NCMBQuery<T>(queries[0].mClassName) { mOr = new List<NCMBQuery<T>>(queries) };
		}

		public void WhereEqualTo(string key, object value) => Where(key, v => Compare(v, value) == 0);
		public void WhereNotEqualTo(string key, object value) => mWhere.Add(r => !Has(r, key) || Compare(Value(r, key), value) != 0);
		public void WhereLessThan(string key, object value) => Where(key, v => Compare(v, value) < 0);
		public void WhereLessThanOrEqualTo(string key, object value) => Where(key, v => Compare(v, value) <= 0);
		public void WhereGreaterThanOrEqualTo(string key, object value) => Where(key, v => Compare(v, value) >= 0);
		public void WhereContainedIn(string key, IEnumerable values) => Where(key, v => values.Cast<object>().Any(x => Compare(v, x) == 0));
		public void WhereNotContainedIn(string key, IEnumerable values) => mWhere.Add(r => !Has(r, key) || !values.Cast<object>().Any(x => Compare(Value(r, key), x) == 0));
		public void WhereNearGeoPoint(string key, NCMBGeoPoint point)
		{
			mNearKey = key;
			mNearPoint = point;
			Where(key, v => v is NCMBGeoPoint);
		}

		public void OrderByAscending(string key) { mOrder.Clear(); AddOrder(key, false); }
		public void OrderByDescending(string key) { mOrder.Clear(); AddOrder(key, true); }
		public void AddAscendingOrder(string key) => AddOrder(key, false);
		void AddOrder(string key, bool descending) => mOrder.Add(new KeyValuePair<string, bool>(key, descending));

		/// <summary>The matching rows, sorted, at most Limit of them.</summary>
		public void FindAsync(Action<List<T>, NCMBException> callback)
		{
			NCMBStore.Answer(() => callback(Sorted(Match()).Take(Limit).Select(Copy).ToList(), null), e => callback(null, e));
		}

		/// <summary>The number of matching rows (Limit does not count).</summary>
		public void CountAsync(Action<int, NCMBException> callback)
		{
			NCMBStore.Answer(() => callback(Match().Count(), null), e => callback(0, e));
		}

		void Where(string key, Func<object, bool> test) => mWhere.Add(r => Has(r, key) && test(Value(r, key)));

		bool Matches(NCMBStore.Row r) => mWhere.All(w => w(r)) && (mOr == null || mOr.Any(q => q.Matches(r)));

		IEnumerable<NCMBStore.Row> Match() => NCMBStore.Rows(mClassName).Where(Matches).ToList();

		IEnumerable<NCMBStore.Row> Sorted(IEnumerable<NCMBStore.Row> rows)
		{
			var sorted = rows.OrderBy(r => 0);
			if (mNearKey != null) sorted = sorted.ThenBy(r => Distance((NCMBGeoPoint)Value(r, mNearKey), mNearPoint));
			foreach (var o in mOrder)
			{
				var cmp = Comparer<NCMBStore.Row>.Create((a, b) => SortCompare(a, b, o.Key));
				sorted = o.Value ? sorted.ThenByDescending(r => r, cmp) : sorted.ThenBy(r => r, cmp);
			}
			return sorted;
		}

		T Copy(NCMBStore.Row row)
		{
			var obj = new NCMBObject(mClassName);
			obj.Load(row);
			return (T)obj;
		}

		static bool Has(NCMBStore.Row r, string key) => key == "createDate" || key == "updateDate" || r.fields.ContainsKey(key) && r.fields[key] != null;

		static object Value(NCMBStore.Row r, string key)
		{
			if (key == "createDate") return r.createDate;
			if (key == "updateDate") return r.updateDate;
			return r.fields.TryGetValue(key, out var v) ? v : null;
		}

		/// <summary>Rows without the key sort before the others.</summary>
		static int SortCompare(NCMBStore.Row a, NCMBStore.Row b, string key)
		{
			bool ha = Has(a, key), hb = Has(b, key);
			if (!ha || !hb) return ha == hb ? 0 : (ha ? 1 : -1);
			return Compare(Value(a, key), Value(b, key)) ?? 0;
		}

		static bool IsNumber(object v) => v is int || v is long || v is float || v is double || v is short || v is byte || v is decimal;

		/// <summary>The order of two values of the same kind; null when they can't be compared.</summary>
		static int? Compare(object a, object b)
		{
			if (a == null || b == null) return null;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is string sa && b is string sb) return string.CompareOrdinal(sa, sb);
			if (a is DateTime da && b is DateTime db) return da.CompareTo(db);
			return a.Equals(b) ? 0 : (int?)null;
		}

		/// <summary>Great-circle distance in radians.</summary>
		static double Distance(NCMBGeoPoint a, NCMBGeoPoint b)
		{
			double rad = Math.PI / 180, la1 = a.Latitude * rad, la2 = b.Latitude * rad;
			double h = Math.Pow(Math.Sin((la2 - la1) / 2), 2) + Math.Cos(la1) * Math.Cos(la2) * Math.Pow(Math.Sin((b.Longitude - a.Longitude) * rad / 2), 2);
			return 2 * Math.Asin(Math.Sqrt(Math.Min(1, h)));
		}
	}
}
