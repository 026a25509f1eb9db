/*
 * Writes a save as a JSON object holding a format marker and a "save" tree, and reads it back by
 * reflection. Json.Write walks the object graph. Enums are written by name and byte arrays as
 * base64. Dictionaries become arrays of [key, value] pairs, and arrays and generic enumerables
 * become arrays. Any other object becomes a JSON object keyed "DeclaringType.field", tagged with
 * "$type" when its runtime type differs from the declared one. Read mirrors this, using each
 * field's declared type to interpret its element. Loading rejects files without the marker and
 * calls reactLoaded on success. Failures are logged: DoSave returns false and DoLoad returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace selnelix.save
{
    /// <summary>
    /// Saves as files under persistentDataPath. A file holds the save's serializable fields as
    /// JSON: every instance field but [NonSerialized] ones, blobs with their type, and on reading
    /// a field missing from the file keeps its default (no constructor runs).
    /// </summary>
    public class SaveFileSystemIO : SaveFileSystem
    {
        const string format = "selnelix.save";

        public override string GetStoragePath()
        {
            // Ends with a slash because DoLoad appends the file name directly.
            return Application.persistentDataPath + "/";
        }

        public override bool HasPhysicalFile(string path) => File.Exists(path);

        public override void DoDelete(string path)
        {
            // Deleting a missing file is not an error.
            if (File.Exists(path)) {
                File.Delete(path);
            }
        }

        public override bool DoSave(SaveDispatcher save)
        {
            string path = save.GetPath();
            try {
                // Creates the whole folder chain and does nothing if it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The JSON is built in memory and written in one call, so an exception while
                // serializing leaves any existing file untouched.
                var stream = new MemoryStream();
                // Disposing the writer flushes it into the stream before ToArray reads it.
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
                    w.WriteStartObject();
                    w.WriteString("format", format);
                    w.WritePropertyName("save");
                    // Declaring the root as object always writes its $type, which lets Read, given
                    // SaveDispatcher, build the concrete subclass. The set compares by reference
                    // and holds the objects on the current path.
                    Json.Write(w, save, typeof(object), new HashSet<object>(ReferenceEqualityComparer.Instance));
                    w.WriteEndObject();
                }
                File.WriteAllBytes(path, stream.ToArray());
                return true;
            }
            catch (Exception e) {
                Debug.LogError("save.write failed @ " + path + " : " + e.Message);
                return false;
            }
        }

        public override SaveDispatcher DoLoad(string fileName, string ext)
        {
            // A null ext defaults to ".save". This path is built from the storage root, while
            // DoSave uses the dispatcher's own GetPath.
            string path = GetStoragePath() + fileName + (ext ?? ".save");
            if (!File.Exists(path)) {
                return null;
            }
            try {
                using var doc = JsonDocument.Parse(File.ReadAllBytes(path));
                var root = doc.RootElement;
                // A file that parses as JSON but lacks the exact marker is refused the same way as
                // a missing file.
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("format", out var f) || f.GetString() != format) {
                    Debug.LogWarning("save.read : not a save @ " + path);
                    return null;
                }
                // A root of any other type yields null through the as cast, and reactLoaded is
                // then skipped.
                var save = Json.Read(root.GetProperty("save"), typeof(SaveDispatcher)) as SaveDispatcher;
                save?.reactLoaded();
                return save;
            }
            catch (Exception e) {
                // Any parse or reflection error, including integer overflow on read, gives null
                // rather than a partial save.
                Debug.LogWarning("save.read : not a save @ " + path + " : " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Field by field JSON, as a binary formatter would walk the objects.
        /// </summary>
        static class Json
        {
            const string typeKey = "$type";

            static IEnumerable<FieldInfo> Fields(Type t)
            {
                // Walks from the runtime type up the base types, writing derived fields before
                // base ones and stopping at object.
                for (; t != null && t != typeof(object); t = t.BaseType) {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        // Non-serialized fields, delegates and Unity objects are neither written
                        // nor read, so after a load they hold zero or null.
                        if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) {
                            continue;
                        }
                        yield return f;
                    }
                }
            }

            /// <summary>
            /// Prefixing the declaring type keeps a base field and a derived field of the same name
            /// apart. Renaming a class or field makes older files lose that value, which then keeps
            /// its default.
            /// </summary>
            static string Key(FieldInfo f) => f.DeclaringType.Name + "." + f.Name;

            /// <summary>
            /// Full name plus the assembly's simple name, which Type.GetType can resolve on read.
            /// </summary>
            static string TypeName(Type t) => t.FullName + ", " + t.Assembly.GetName().Name;

            static Type Element(Type t)
            {
                if (t.IsArray) return t.GetElementType();
                // List<int> gives int, a dictionary gives its key type, and a non-generic type
                // gives object.
                return t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
            }

            public static void Write(Utf8JsonWriter w, object v, Type declared, HashSet<object> path)
            {
                // Null, Unity objects and delegates are all written as JSON null.
                if (v == null || v is UnityEngine.Object || v is Delegate) { w.WriteNullValue(); return; }
                var t = v.GetType();
                switch (v) {
                    case string s: w.WriteStringValue(s); return;
                    case bool b: w.WriteBooleanValue(b); return;
                    // Flags combinations come out as "A, B" and undefined values as digits;
                    // Enum.Parse accepts both forms.
                    case Enum e: w.WriteStringValue(e.ToString()); return;
                    case char c: w.WriteStringValue(c.ToString()); return;
                    case float fl: w.WriteNumberValue(fl); return;
                    case double d: w.WriteNumberValue(d); return;
                    case decimal m: w.WriteNumberValue(m); return;
                    // Handled before the collection checks, so byte arrays become one base64
                    // string rather than a number array.
                    case byte[] bytes: w.WriteBase64StringValue(bytes); return;
                }
                // Remaining primitives, the integer types among them, go through decimal, which
                // holds every long and ulong exactly.
                if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToDecimal(v)); return; }
                // An object already on the current path is written as null, which breaks cycles.
                // Because the path is popped afterwards, an object reached through two separate
                // branches is written twice and reads back as two copies.
                if (!t.IsValueType && !path.Add(v)) { w.WriteNullValue(); return; }
                try {
                    if (v is IDictionary dict) {
                        // A non-generic dictionary is typed as object keys and values.
                        var args = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(object), typeof(object) };
                        w.WriteStartArray();
                        foreach (DictionaryEntry e in dict) {
                            w.WriteStartArray();
                            Write(w, e.Key, args[0], path);
                            Write(w, e.Value, args[1], path);
                            w.WriteEndArray();
                        }
                        w.WriteEndArray();
                        return;
                    }
                    // Other enumerables that are neither arrays nor generic fall through and are
                    // written field by field.
                    if (v is IEnumerable list && (t.IsArray || t.IsGenericType)) {
                        w.WriteStartArray();
                        foreach (var e in list) Write(w, e, Element(t), path);
                        w.WriteEndArray();
                        return;
                    }
                    w.WriteStartObject();
                    // A List<Base> holding a Derived tags that element, so Read rebuilds a
                    // Derived.
                    if (t != declared) w.WriteString(typeKey, TypeName(t));
                    foreach (var f in Fields(t)) {
                        w.WritePropertyName(Key(f));
                        Write(w, f.GetValue(v), f.FieldType, path);
                    }
                    w.WriteEndObject();
                }
                finally {
                    // Pops the object even when writing throws.
                    if (!t.IsValueType) path.Remove(v);
                }
            }

            public static object Read(JsonElement e, Type declared)
            {
                if (e.ValueKind == JsonValueKind.Null) {
                    // JSON null becomes the default for value types, such as 0 or false.
                    return declared.IsValueType ? Activator.CreateInstance(declared) : null;
                }
                var nullable = Nullable.GetUnderlyingType(declared);
                // Nullable<T> is unwrapped, so int? reads like int.
                if (nullable != null) declared = nullable;
                if (declared == typeof(string)) return e.GetString();
                if (declared == typeof(bool)) return e.GetBoolean();
                // Accepts the written name, or a bare number.
                if (declared.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(declared, e.GetString()) : Enum.ToObject(declared, e.GetInt64());
                if (declared == typeof(char)) return e.GetString()[0];
                if (declared == typeof(byte[])) return e.GetBytesFromBase64();
                if (declared == typeof(float)) return (float)e.GetDouble();
                if (declared == typeof(double)) return e.GetDouble();
                // Integers come through decimal. A value out of range for the declared type throws
                // and fails the whole load.
                if (declared.IsPrimitive || declared == typeof(decimal)) return Convert.ChangeType(e.GetDecimal(), declared);

                if (e.ValueKind == JsonValueKind.Array) {
                    if (declared.IsArray) {
                        // Elements come back as object, so they are copied into an array of the
                        // declared element type.
                        var items = e.EnumerateArray().Select(x => Read(x, declared.GetElementType())).ToArray();
                        var arr = Array.CreateInstance(declared.GetElementType(), items.Length);
                        for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                        return arr;
                    }
                    // Collection types need a parameterless constructor here.
                    var instance = Activator.CreateInstance(declared);
                    if (instance is IDictionary dict) {
                        var args = declared.GetGenericArguments();
                        foreach (var pair in e.EnumerateArray()) {
                            // The indexer overwrites duplicate keys, so the last pair wins.
                            dict[Read(pair[0], args[0])] = Read(pair[1], args[1]);
                        }
                        return dict;
                    }
                    // Relies on a public Add taking the first generic argument's type, as List<T>
                    // and HashSet<T> have.
                    var add = declared.GetMethod("Add", new[] { Element(declared) });
                    foreach (var x in e.EnumerateArray()) add.Invoke(instance, new[] { Read(x, Element(declared)) });
                    return instance;
                }

                var type = declared;
                // $type overrides the declared type. An unresolvable name makes this value null
                // with a warning, and the rest of the load continues.
                if (e.TryGetProperty(typeKey, out var tn)) {
                    type = Type.GetType(tn.GetString());
                    if (type == null) {
                        Debug.LogWarning("save.read : unknown type " + tn.GetString());
                        return null;
                    }
                }
                // No constructor or field initializer runs, so a field missing from the file stays
                // zero or null rather than its coded default.
                object obj = type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                foreach (var f in Fields(type)) {
                    // Fields absent from the file are left alone, and keys in the file with no
                    // matching field are ignored.
                    if (e.TryGetProperty(Key(f), out var fv)) {
                        f.SetValue(obj, Read(fv, f.FieldType));
                    }
                }
                return obj;
            }
        }
    }
}
