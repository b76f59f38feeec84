// Stands in for the SaveGameFree plug-in: saves an object to MySavingPath/NAME.sav and loads it back.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace SaveGameFree
{
    public static class Saver
    {
        public static event Action<object> OnSaved;
        public static event Action<object> OnLoaded;

        // fields only, as the plug-in's serializer sees them; a loaded object is made without its constructor
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        public static string MySavingPath
        {
            get { return Application.persistentDataPath; }
        }

        public static void InitializeDefault()
        {
            Directory.CreateDirectory(MySavingPath);
        }

        public static void Save<T>(T _obj, string _fileName)
        {
            Directory.CreateDirectory(MySavingPath);
            File.WriteAllText(FilePath(_fileName), JsonSerializer.Serialize(_obj, options));
            if (OnSaved != null) OnSaved(_obj);
        }

        public static T Load<T>(string _fileName)
        {
            if (!File.Exists(FilePath(_fileName))) return default(T);
            T obj = JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath(_fileName)), options);
            if (OnLoaded != null) OnLoaded(obj);
            return obj;
        }

        private static string FilePath(string _fileName)
        {
            return Path.Combine(MySavingPath, _fileName + ".sav");
        }

        private static void FieldsOnly(JsonTypeInfo _info)
        {
            if (_info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = _info.Properties.Count - 1; i >= 0; i--)
                if (!(_info.Properties[i].AttributeProvider is FieldInfo)) _info.Properties.RemoveAt(i);
            Type type = _info.Type;
            _info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
