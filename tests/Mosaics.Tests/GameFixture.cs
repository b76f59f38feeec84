// A fresh start of the game as the host makes it, for the tests of every screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace Mosaics.Tests
{
    public static class GameFixture
    {
        static (FieldInfo field, object value)[] regAtLaunch;

        // Reg's statics as the program starts with them, taken before any test runs
        [ModuleInitializer]
        internal static void TakeRegAtLaunch()
        {
            // Constants cannot be set, and readonly fields are left as they are, so only
            // assignable statics are recorded.
            regAtLaunch = typeof(Reg).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(_f => !_f.IsLiteral && !_f.IsInitOnly).Select(_f => (_f, Copy(_f.GetValue(null)))).ToArray();
        }

        static object Copy(object _value)
        {
            // Array.Clone is shallow: a nested array is still shared with the recorded value.
            return _value is Array a ? a.Clone() : _value;
        }

        // a new empty folder for saves
        public static string NewSaveDir()
        {
            return Directory.CreateTempSubdirectory("mosaics").FullName;
        }

        // the program starts: no objects, Reg's statics as at launch, saves in _saveDir (a new folder when null); returns the folder
        public static string Start(string _saveDir = null)
        {
            EngineLoop.Reset();
            // Each start copies again, so a test writing into a Reg array never changes the
            // recorded launch value.
            foreach (var (field, value) in regAtLaunch) field.SetValue(null, Copy(value));
            // Set before Host.Start, so the start reads its saves from this folder.
            Application.persistentDataPath = _saveDir ?? NewSaveDir();
            Host.RegisterAll();
            Host.Start();
            return Application.persistentDataPath;
        }

        // a profile _name saved before the start, its main screen up
        public static void StartWithSave(string _name)
        {
            string dir = NewSaveDir();
            // Slot 0 with id 1, the first profile slot the start will find.
            WriteSave(dir, 0, 1, _name);
            Start(dir);
            // One second lets the main screen come up before the test clicks.
            Run("wait 1");
        }

        public static bool Loaded(string _scene)
        {
            return EngineLoop.LoadedScenes.Any(_s => _s.name == _scene);
        }

        // typed commands, as the program reads them; returns what they print
        public static string Run(params string[] _commands)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string c in _commands) sb.Append(Host.Execute(c));
            return sb.ToString();
        }

        // the first active object so named, or its component T
        public static T Find<T>(string _name, int _n = 1) where T : Component
        {
            GameObject go = Host.Find(_name, _n);
            // Null when no such object is found, rather than an exception.
            return go == null ? null : go.GetComponent<T>();
        }

        public static bool Shown(string _name)
        {
            return Host.Find(_name) != null;
        }

        // a profile saved as saveN.sav in _saveDir, as the game writes one
        public static void WriteSave(string _saveDir, int _n, int _id, string _name)
        {
            Application.persistentDataPath = _saveDir;
            // Slot _n is written as Reg.saveFileName followed by _n, e.g. slot 0 appends "0".
            SaveGameFree.Saver.Save(new SaveData(_id, _name), Reg.saveFileName + _n);
        }
    }
}
