/*
 * Generic base for SQLite-backed models. Static helpers fetch the connection from SQLiteUtil,
 * create the table for T on demand, and then insert, query or drop rows. A per-type id cache sits
 * in front of FindByID. JSON text is mapped onto new or existing objects by matching dictionary
 * keys to public property names through reflection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Pathfinding.Serialization.JsonFx;
using SQLite4Unity3d;

/**
 * <summary>
 * ORM Model to translate relational database models into objects
 * </summary>
 */
public abstract class ORMModel<T> where T : new()
{
	/// <summary>
	/// The cache is static, so each closed type T has its own cache. The shown code only adds
	/// entries, so a cached object does not reflect later Save or DestroyAll calls.
	/// </summary>
	private static Dictionary<int, T> _idObjCache = new Dictionary<int, T>();

	protected ORMModel()
	{
	}

	public static T GetFromCache(int id)
	{
		T obj;

		if (!_idObjCache.TryGetValue(id, out obj))
		{
			// If FindByID throws, the exception propagates and nothing is cached.
			obj = FindByID(id);
			_idObjCache.Add(id, obj);
		}

		return obj;
	}

	public static void Create(List<T> models, bool isClearAllBeforeInsert)
	{
		SQLiteConnection conn = SQLiteUtil.GetConnection();

		if (isClearAllBeforeInsert)
		{
			try
			{
				// Errors here, such as the table not existing yet, are only logged. CreateTable
				// then ensures the table exists before InsertAll runs.
				conn.DeleteAll<T>();
			}
			catch (Exception ex)
			{
				Debug.Log(ex.ToString());
			}
		}

		conn.CreateTable<T>();

		conn.InsertAll(models);
	}

	public bool Save()
	{
		try
		{
			SQLiteConnection conn = SQLiteUtil.GetConnection();

			conn.CreateTable<T>();

			// Rows are matched by primary key, so an existing row is overwritten rather than
			// duplicated.
			conn.InsertOrReplace(this);

			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
			return false;
		}
	}
	
	public static bool SaveAll(IEnumerable<T> source)
	{
		try
		{
			// Each item must derive from ORMModel<T> or the cast throws, and SaveAll returns
			// false. Save reports its own failures by returning false without throwing, so SaveAll
			// can still return true when some rows were not saved.
			foreach (var item in source)
			{
				((ORMModel<T>)(object)item).Save();
			}

			return true;
		}
		catch
		{
			return false;
		}
	}

	public static IEnumerable<T> Where(Expression<Func<T, bool>> condition)
	{
		try
		{
			SQLiteConnection conn = SQLiteUtil.GetConnection();

			// The query is deferred, so errors raised while the caller enumerates it are not
			// caught here.
			return conn.Table<T>().Where(condition);
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());

			return null;
		}
	}

	public static T Find(Expression<Func<T, bool>> condition)
	{
		try
		{
			SQLiteConnection conn = SQLiteUtil.GetConnection();

			// Returns default(T) both when nothing matches and when an error was logged.
			return conn.Table<T>().Where(condition).FirstOrDefault();
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());

			return default(T);
		}
	}

	public static void DestroyAll()
	{
		SQLiteConnection conn = SQLiteUtil.GetConnection();

		conn.DropTable<T>();
	}

	public static T FindByID(int id)
	{
		SQLiteConnection conn = SQLiteUtil.GetConnection();

		return conn.Get<T>(id);
	}

	public static List<T> All()
	{
		SQLiteConnection conn = SQLiteUtil.GetConnection();

		return conn.Table<T>().ToList<T>();
	}

	#region Process the Delated JSON Response object

	private static T GetObjectFromProperties(Dictionary<string, object> propData)
	{
		return UpdateObjectFromProperties(propData, default(T));
	}

	private static T UpdateObjectFromProperties(Dictionary<string, object> propData, T obj)
	{
		T localObj;

		if (EqualityComparer<T>.Default.Equals(obj, default(T)))
		{
			// For a reference type T, default(T) is null, so a fresh new T() is built.
			localObj = (default(T) != null) ? default(T) : new T();
		}
		else
		{
			localObj = obj;
		}

		int i = 0;
		
		foreach (PropertyInfo propInfo in localObj.GetType().GetProperties())
		{
			if (propData.ContainsKey(propInfo.Name))
			{
				string propTypeName = propInfo.PropertyType.Name;
				var valueObj = propData[propInfo.Name];

				if (propTypeName == "Int32" || propTypeName == "Single")
				{
					// A missing or "null" numeric value becomes -1.
					if (valueObj == null || valueObj.ToString() == "null")
					{
						valueObj = -1;
					}
				}

				// The value is parsed as a JSON array. Each element's text keeps its quotes, which
				// are stripped, so ["a","b"] becomes {"a","b"}. An empty array leaves the property
				// untouched.
				if (propTypeName == "String[]")
				{
					var json = SimpleJSON.JSON.Parse(valueObj.ToString());
					var jsonBase = json as System.Collections.IEnumerable;

					i = 0;

					List<string> lists = new List<string>();

					foreach (var item in jsonBase)
					{
						lists.Add(item.ToString());
					}

					if (lists.Count == 0)
					{
						continue;
					}

					var stringArray = new string[lists.Count];

					i = 0;
						
					foreach (var item in lists)
					{
						stringArray[i] = item.Replace("\"", string.Empty);
						i++;
					}

					propInfo.SetValue(localObj, stringArray, null);
				}
				else
				{
					// Other values are converted to the property's type, for example a JSON number
					// to Int32.
					propInfo.SetValue(localObj, Convert.ChangeType(valueObj, propInfo.PropertyType), null);
				}
			}
		}

		return localObj;
	}

	public static List<T> DeserializeArrayFromString(string jsonString)
	{
		var propData = JsonReader.Deserialize<Dictionary<string, object>[]>(jsonString);
		var objList = new List<T>();

		if (propData.GetType() == typeof(Dictionary<string, object>[]))
		{
			foreach (Dictionary<string, object> item in propData)
			{
				objList.Add(GetObjectFromProperties(item));
			}
		}

		return objList;
	}

	public static T DeserializeObjectFromJsonString(string jsonString)
	{
		var propData = JsonReader.Deserialize<Dictionary<string, object>>(jsonString);
		var obj = GetObjectFromProperties(propData);
		return obj;
	}

	public static T UpdateAttributesFromJsonString(string jsonString, T obj)
	{
		var propData = JsonReader.Deserialize<Dictionary<string, object>>(jsonString);
		// When obj is not default, its properties are set in place and the same object is
		// returned.
		var updatedObj = UpdateObjectFromProperties(propData, obj);
		return updatedObj;
	}

	#endregion
}
