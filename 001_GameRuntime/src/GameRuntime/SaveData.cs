/*
 * Stores save data as a dictionary of string keys and values and persists it as XML in isolated
 * storage. GetData flattens the dictionary into "key=value" lines inside a SerializeData, and Save
 * serializes those lines into displayName/fileName. Load deserializes that file and rebuilds the
 * dictionary through SetData. IsChanged is raised by SetValue and setDefault and cleared only
 * after a successful Save or Load. Subclasses can supply default values by overriding setDefault
 * and can reshape the stored form by overriding SetData and GetData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using GameRuntime.Debug;
using Microsoft.Xna.Framework.GamerServices;
namespace GameRuntime
{
    public class SaveData
    {
        /// <summary>
        /// データのバージョン
        /// </summary>
        private const string DATA_VERSION = "20130616";

        /// <summary>
        /// 表示名
        /// </summary>
        protected string displayName;
        /// <summary>
        /// 保存ファイル名
        /// </summary>
        protected string fileName;

        /// <summary>
        /// 保存ファイル名
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
   
        /// <summary>
        /// 値変更項目
        /// </summary>
        public bool IsChanged { get; set; }   

        /// <summary>
        /// keyとデータのディクショナリ
        /// </summary>
        protected Dictionary<string, string> dataDict;
       
        /// <summary>
        /// シリアライズ用Struct
        /// </summary>
        protected SerializeData serData;

        /// <summary>
        /// XMLシリアライザー
        /// </summary>
        private XmlSerializer serializer;
        /// <summary>
        /// XMLシリアライザー
        /// </summary>
        public XmlSerializer Serializer
        {
            get { return serializer; }
            set { serializer = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SaveData()
            : this("GameName", "data.sav")
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SaveData(string displayName, string fileName)
        {
            //表示名とファイル名保持
            this.displayName = displayName;
            this.fileName = fileName;

            //初期化
            dataDict = new Dictionary<string, string>();
            serData = new SerializeData();
            serData.Strings = new List<string>();
            // The serializer is built for SerializeData, so it can only read and write that
            // struct.
            serializer = new XmlSerializer(typeof(SerializeData));

            // This virtual call runs during base construction, so an override executes before the
            // subclass constructor body has run.
            setDefault();
        }

        /// <summary>
        /// セーブデータのデフォルト状態を作成する
        /// ここでデフォルトのセーブデータが作成される
        /// </summary>
        public virtual void setDefault()
        {
            //初期セーブ設定。フラグを変更中にしておく
            IsChanged = true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool isSucce = true;
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // 古いデータを消してから書き込む
                    DeleteState(storage);
                    // The directory has to exist before CreateFile, because the file path is
                    // nested under displayName.
                    storage.CreateDirectory(displayName);
                    using (IsolatedStorageFileStream stream = storage.CreateFile(Path.Combine(displayName, FileName)))
                    {
                        // GetData is called at write time, so the file reflects the dictionary as
                        // it stands at this moment.
                        Serializer.Serialize(stream, GetData());
                    }
                }
                // Reached only when the write succeeded; if anything above throws, IsChanged stays
                // true and Save returns false.
                IsChanged = false;
            }
            catch (Exception e)
            {
                // Any storage or serialization error is written to the console and reported only
                // through the false result.
                Console.WriteLine(e);
                isSucce = false;
            }
            return isSucce;
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // 保存データが無ければ今の値のまま
                    string path = Path.Combine(displayName, FileName);
                    // A missing file returns false and leaves both the dictionary and IsChanged
                    // untouched, so the defaults stay in effect.
                    if (!storage.FileExists(path))
                    {
                        return false;
                    }
                    using (IsolatedStorageFileStream stream = storage.OpenFile(path, FileMode.Open))
                    {
                        SetData((SerializeData)Serializer.Deserialize(stream));
                    }
                }
                IsChanged = false;
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// データの削除
        /// </summary>
        /// <param name="storage"></param>
        private void DeleteState(IsolatedStorageFile storage)
        {
            // GetFileNames returns bare file names without the directory, which is why each name
            // is joined back onto displayName before it is deleted.
            string[] fileNames = storage.GetFileNames(displayName + "\\*");
            foreach (string fileName in fileNames)
            {
                storage.DeleteFile(Path.Combine(displayName, fileName));
            }
        }

        /// <summary>
        /// データの設定
        /// </summary>
        /// <param name="data"></param>
        protected virtual void SetData(SerializeData data)
        {
            // The dictionary is replaced outright, so any key not in the loaded file, including
            // defaults from setDefault, is dropped.
            dataDict = new Dictionary<string, string>();
            foreach (string row in data.Strings)
            {
                // Splitting with a count of 2 breaks only at the first '=', e.g. "name=a=b" gives
                // key "name" and value "a=b". A key that itself contains '=' therefore comes back
                // split differently from how it was stored. A row with no '=' has no dat[1], and a
                // repeated key makes Add throw; both exceptions surface in Load as a false result.
                string[] dat = row.Split(new char[] { '=' }, 2);
                dataDict.Add(dat[0], dat[1]);
            }
        }

        /// <summary>
        /// データの取得
        /// </summary>
        /// <returns></returns>
        protected virtual SerializeData GetData()
        {
            // serData is rebuilt on each call, so rows from earlier calls never pile up.
            serData = new SerializeData();
            serData.Strings = new List<string>();

            if (dataDict == null)
            {
                dataDict = new Dictionary<string, string>();
            }

            //シリアライズする形に
            foreach (KeyValuePair<string,string> dat in dataDict)
            {
                // Rows are written in the dictionary's enumeration order; Load does not depend on
                // that order.
                serData.Strings.Add(dat.Key + "=" + dat.Value);
            }

            return serData;
        }

        /// <summary>
        /// 値を取得する
        /// SetValueしないと値は覚えていられないので、完全に不定の値ではないよ
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetValue(string key)
        {
            //値が有ったら取得
            if (dataDict.ContainsKey(key))
            {
                return dataDict[key];
            }
            // A missing key and a stored empty string both read back as string.Empty.
            return string.Empty;
        }

        /// <summary>
        /// 値をセットする
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, string value)
        {
            // The flag is raised even when the new value equals the old one.
            IsChanged = true;
            // Removing and then adding overwrites an existing key instead of letting Add throw on
            // the duplicate.
            if (dataDict.ContainsKey(key))
            {
                dataDict.Remove(key);
            }
            dataDict.Add(key, value);
        }
    }
}
