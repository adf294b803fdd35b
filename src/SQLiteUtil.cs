using SQLite4Unity3d;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps up to MAX_CONNECTION_IN_POOL connections to one database file; nothing here removes a
/// connection from the pool.
/// </summary>
public class SQLiteUtil : MonoBehaviour
{
    public static int MAX_CONNECTION_IN_POOL = 10;
    private static List<SQLiteConnection> _pool = new List<SQLiteConnection>();
    
    public static SQLiteConnection GetConnection()
    {
        return GetIdleConnection();
    }

    /// <summary>
    /// Get a idle sqlite connection
    /// </summary>
    /// <returns></returns>
    static SQLiteConnection GetIdleConnection()
    {
        SQLiteConnection result = null;

        //Find out idle connection
        foreach (SQLiteConnection connection in _pool)
        {
            // Idle means no open transaction; the first idle one in list order is returned, so
            // several callers may share it.
            if (!connection.IsInTransaction)
            {
                result = connection;
                break;
            }
        }

        if (result == null)
        {
            //Create connection if the pool is not full
            if (_pool.Count < MAX_CONNECTION_IN_POOL)
            {
                result = new SQLiteConnection(GetDbPath(), false);
                _pool.Add(result);
            }
        }

        // Reached only when every pooled connection is in a transaction and the pool is full.
        if (result == null)
        {
            throw new System.ArgumentException("Too Many DbConnection!");
        }

        return result;
    }

    /// <summary>
    /// Plattform Depended DbPath
    /// </summary>
    static string GetDbPath()
    {
        string path = Path.Combine(Application.persistentDataPath, "daltetoDb.db");

        //If persistentDataPath don't have db (usually first start app)
        if (!File.Exists(path))
        {
            string originDbPath = Path.Combine(Application.streamingAssetsPath , "defaultDaltetoDb.db");

            //Create database on Android
            //Copy database on other platforms
            if (Application.platform == RuntimePlatform.Android)
            {
                // Android gets a new empty file here instead of a copy of the bundled default
                // database.
                File.Create(path).Dispose();
            } else {
                File.Copy(originDbPath, path, true);
            }
        }
        Debug.Log("SQLite Path:" + path);

        return path;
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
