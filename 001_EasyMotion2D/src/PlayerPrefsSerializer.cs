/*
 * Saves any BinaryFormatter-serializable object into PlayerPrefs as a Base64 string under a key;
 * Load reverses this by decoding the Base64, deserializing and casting to T. Both calls share the
 * single static Formatter.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{
    /* Example
     * 
     *  [Serializable]
        public class MyClass
        {
            public string property;
            public MyClass()
            {}
        }

        PlayerPrefsSerializer.Save("test", myClass); 
        myClass = (MyClass)PlayerPrefsSerializer.Load<MyClass>("test");
     */


    public static BinaryFormatter Formatter = new BinaryFormatter();

    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream mStream = new MemoryStream();
        Formatter.Serialize(mStream, serializableObject);
        string saveString = System.Convert.ToBase64String(mStream.ToArray());
        PlayerPrefs.SetString(prefKey, saveString);
    }

    public static object Load<T>(string prefKey)
    {
        // A missing key gives default(T), boxed: null for reference types, zero for value types. A
        // stored object of another type fails at the cast.
        if (!PlayerPrefs.HasKey(prefKey))
            return default(T);
        string saveString = PlayerPrefs.GetString(prefKey);
        MemoryStream mStream = new MemoryStream(System.Convert.FromBase64String(saveString));
        return (T)Formatter.Deserialize(mStream);
    }
}
