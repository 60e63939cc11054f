using System;
using System.IO;
using UnityEngine;
using valvivex;

/// <summary>
/// Holds one config database received from the server. SetAndSave keeps it in memory and in a
/// file under the persistent data path, so the next start reads the last config received even
/// before the next sync. Each database is decoded onto a root of its own, so its *_id look-ups
/// resolve within it.
/// </summary>
public class ConfigHandle<T> where T : ValvivexDatabase
{
    readonly string _name;
    readonly Func<T> _fallback;
    T _data;
    bool _loaded;

    /// <summary>
    /// Raised after SetAndSave replaces the config.
    /// </summary>
    public event Action ConfigChanged;

    public ConfigHandle(string name) { _name = name; }

    /// <summary>
    /// A handle whose data, until a config has been received, is the fallback's (the copy baked
    /// into the build).
    /// </summary>
    public ConfigHandle(string name, Func<T> fallback) { _name = name; _fallback = fallback; }

    string SavedPath { get { return Path.Combine(Path.Combine(Application.persistentDataPath, "config"), _name + ".bytes"); } }

    /// <summary>
    /// The config last received, read from its saved file on first use; when none was ever
    /// received, the fallback's, or null without one.
    /// </summary>
    public T Data
    {
        get
        {
            if (!_loaded)
            {
                _loaded = true;
                if (File.Exists(SavedPath)) { _data = Decode(File.ReadAllBytes(SavedPath)); }
            }
            return _data ?? (_fallback == null ? null : _fallback());
        }
    }

    public bool HasData { get { return Data != null; } }

    /// <summary>
    /// A sync that carries no config of this kind passes null, which keeps the current one.
    /// </summary>
    public void SetAndSave(T data)
    {
        if (data == null) { return; }
        byte[] bytes = data.ToBytes(64 * 1024);
        Directory.CreateDirectory(Path.GetDirectoryName(SavedPath));
        File.WriteAllBytes(SavedPath, bytes);
        _data = Decode(bytes);
        _loaded = true;
        if (ConfigChanged != null) { ConfigChanged(); }
    }

    /// <summary>
    /// Decodes a database onto a new root and registers it there.
    /// </summary>
    public static T Decode(byte[] bytes)
    {
        ValvivexRoot root = new ValvivexRoot();
        T database = (T)ProtoInput.FromBytes(bytes, typeof(T), root);
        database.RegisterToRoot(root);
        return database;
    }

    /// <summary>
    /// Reads the copy baked into the build under Resources.
    /// </summary>
    public static T LoadBaked(string resourcePath)
    {
        TextAsset asset = Resources.Load(resourcePath) as TextAsset;
        if (asset == null) { throw new FileNotFoundException("Baked config not found in Resources", resourcePath); }
        return Decode(asset.bytes);
    }
}
