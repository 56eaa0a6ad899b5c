// Stand-in for the Unity engine: audio (a silent device), TextAsset, Resources, JsonUtility and Application.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

public class AudioClip : Object { }

// Keeps what it was told to play; nothing is heard.
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool mute;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    /// <summary>
    /// Silent and stateless here; Unity plays the clip once.
    /// </summary>
    public void PlayOneShot(AudioClip clip) { }
}

public class TextAsset : Object
{
    public string text { get; internal set; }
}

public static class Resources
{
    // "Resources/<path>.<any extension>" beside the running assembly; null when missing.
    public static Object Load(string path, Type systemTypeInstance)
    {
        var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        var dir = Path.GetDirectoryName(full);
        var file = File.Exists(full) ? full : !Directory.Exists(dir) ? null
            : Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
        if (file == null) return null;
        var name = Path.GetFileNameWithoutExtension(file);
        if (systemTypeInstance == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
        if (systemTypeInstance == typeof(AudioClip)) return new AudioClip { name = name };
        // Other types give null here; Unity loads any asset type.
        return null;
    }

    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
}

// Public fields only, and no dictionaries, as Unity's serializer.
public static class JsonUtility
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver
        {
            Modifiers = { info => { foreach (var p in info.Properties.Where(p => p.AttributeProvider is PropertyInfo || typeof(IDictionary).IsAssignableFrom(p.PropertyType)).ToList()) info.Properties.Remove(p); } }
        }
    };

    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
}

public static class Application
{
    /// <summary>
    /// A folder beside the assembly here, created on each read; Unity gives the platform's user
    /// data path.
    /// </summary>
    public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistentData")).FullName;
}
