/*
 * Saves each data class T as one JSON file in the app's persistent data folder and tracks unsaved
 * changes with a shared dirty flag. Load reads the file with LitJson, or builds a new object
 * through InitWithEmptyData when there is no file. It then binds a DataDirtyRecorder and calls
 * OnDataLoadFinish. Objects call SetDataDirty after a change, and Save writes only when that flag
 * is set, unless forced. EnableAutoSave calls Save every five real seconds and does nothing while
 * Load has not run.
 */
using System.IO;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    public class DataDirtyRecorder
    {
        public bool isDirty;
    }

    public class DataDirtyHandler
    {
        protected DataDirtyRecorder m_Recorder;

        internal DataDirtyRecorder recorder
        {
            get { return m_Recorder; }
        }

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        public void SetDataDirty()
        {
            // Objects not yet bound to a recorder have nothing to mark.
            if (m_Recorder != null)
            {
                m_Recorder.isDirty = true;
            }
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        public virtual void InitWithEmptyData()
        {
        }

        public virtual void OnDataLoadFinish()
        {
        }
    }

    public class DataClassHandler<T> where T : IDataClass, new()
    {
        public static T data { get; private set; }

        private static string filePath
        {
            // For a class named PlayerData the file is PlayerData.json in the persistent data
            // folder. The name comes from the type alone, so two classes with the same short name
            // share one file.
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        /// <summary>
        /// BigInteger is written as its decimal string and read back from a JSON string, int or
        /// long. EInt is written and read as a plain int.
        /// </summary>
        static DataClassHandler()
        {
            // Types LitJson cannot map by itself.
            JsonMapper.RegisterExporter<BigInteger>((v, w) => w.Write(v.ToString()));
            JsonMapper.RegisterImporter<string, BigInteger>(s => new BigInteger(s));
            JsonMapper.RegisterImporter<int, BigInteger>(i => i);
            JsonMapper.RegisterImporter<long, BigInteger>(l => l);
            JsonMapper.RegisterExporter<EInt>((v, w) => w.Write((int)v));
            JsonMapper.RegisterImporter<int, EInt>(i => i);
        }

        protected void Load()
        {
            if (File.Exists(filePath))
            {
                data = JsonMapper.ToObject<T>(File.ReadAllText(filePath));
            }
            else
            {
                data = new T();
                data.InitWithEmptyData();
            }
            // The recorder is bound before OnDataLoadFinish, so SetDataDirty calls made in that
            // hook are recorded. A recorder already set by InitWithEmptyData is kept.
            if (data.recorder == null)
            {
                data.SetDirtyRecorder(new DataDirtyRecorder());
            }
            data.OnDataLoadFinish();
        }

        /// <summary>
        /// Writes only when force is true or the data was marked dirty after the last save. It
        /// clears the flag first and creates the folder if it is missing.
        /// </summary>
        public static void Save(bool force)
        {
            if (data == null || !(force || data.recorder.isDirty))
            {
                return;
            }
            data.recorder.isDirty = false;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(filePath, JsonMapper.ToJson(data));
        }

        protected void EnableAutoSave()
        {
            // Runs on real time with repeat -1, so it never ends and time scale does not slow it.
            // Each call adds one more timer.
            TMonoSingleton<Timer>.S.Post2Really(count => Save(false), 5f, -1);
        }
    }
}
