// The JSON codec between this SmartFox client replacement and the game server stand-in (stubs/GameServer uses it too).
//
// Wire: one WebSocket text frame = one message = one SFSObject in this JSON form.
//   SFSObject -> {"key": [type, value], ...}      SFSArray -> [[type, value], ...]
//   type: "n" null, "b" bool, "i" int, "l" long, "s" utf string, "s[]" utf string array, "i[]" int array,
//         "o" SFSObject, "a" SFSArray.
// Every message has "c" (utf), its name. A user is {"i" int id, "n" utf name, "pr" int privilege id,
// "v" obj user variables, "sp" bool spectator (inside a room)}; a room is {"i" int id, "n" utf name, "g" utf group,
// "gm" bool game, "mx" int max users, "uc" int players, "v" obj room variables, "us" arr of users (only on join)}.
// Variables are an SFSObject: name -> typed value (b, i, s, o, a).
//
// Client -> server:
//   login {un, pw, zn utf, p obj} | logout | join {rn utf} | leave {ri int} | sub {g utf} | unsub {g utf}
//   pub {m utf, p obj, ri int} | priv {m utf, ui int receiver id, p obj}
//   ext {cmd utf, p obj, ri int (absent = zone)} | inv {uis int[], t int seconds, p obj} | invr {ii int, r int, p obj}
// Server -> client:
//   login {u user, p obj} | loginErr {ec int, em utf} | logout
//   roomAdd {r room} | roomRemove {ri} | join {r room} | joinErr {ec, em}
//   enter {ri, u user} | exit {ri, ui} | spec {ri, ui, sp bool} | count {ri, uc int}
//   roomVars {ri, v obj changed variables} | userVars {ui, v obj changed variables}
//   sub {g, rs arr of rooms} | subErr {ec, em} | unsub {g} | unsubErr {ec, em}
//   ext {cmd, p, ri?} | pub {ri, ui sender id, m, p} | priv {u sender, m, p}
//   inv {ii, u inviter, t, p} | invr {u invitee, r int (0 accept, 1 refuse), p} | invrErr {ec, em}
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Sfs2X.Protocol
{
    public static class Codec
    {
        public static string Encode(ISFSObject obj)
        {
            return Write(w => WriteObject(w, (SFSObject)obj));
        }

        public static string Encode(ISFSArray arr)
        {
            return Write(w => WriteArray(w, (SFSArray)arr));
        }

        public static SFSObject Decode(string json)
        {
            using (var doc = JsonDocument.Parse(json))
                return ReadObject(doc.RootElement);
        }

        private static string Write(Action<Utf8JsonWriter> write)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
                write(writer);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteObject(Utf8JsonWriter w, SFSObject obj)
        {
            w.WriteStartObject();
            foreach (var pair in obj.Values)
            {
                w.WritePropertyName(pair.Key);
                WriteValue(w, pair.Value);
            }
            w.WriteEndObject();
        }

        private static void WriteArray(Utf8JsonWriter w, SFSArray arr)
        {
            w.WriteStartArray();
            foreach (var value in arr.Values)
                WriteValue(w, value);
            w.WriteEndArray();
        }

        private static void WriteValue(Utf8JsonWriter w, object value)
        {
            w.WriteStartArray();
            switch (value)
            {
                case null: w.WriteStringValue("n"); w.WriteNullValue(); break;
                case bool b: w.WriteStringValue("b"); w.WriteBooleanValue(b); break;
                case int i: w.WriteStringValue("i"); w.WriteNumberValue(i); break;
                case long l: w.WriteStringValue("l"); w.WriteNumberValue(l); break;
                case string s: w.WriteStringValue("s"); w.WriteStringValue(s); break;
                case string[] sa:
                    w.WriteStringValue("s[]");
                    w.WriteStartArray();
                    foreach (var s in sa) w.WriteStringValue(s);
                    w.WriteEndArray();
                    break;
                case int[] ia:
                    w.WriteStringValue("i[]");
                    w.WriteStartArray();
                    foreach (var i in ia) w.WriteNumberValue(i);
                    w.WriteEndArray();
                    break;
                case SFSObject o: w.WriteStringValue("o"); WriteObject(w, o); break;
                case SFSArray a: w.WriteStringValue("a"); WriteArray(w, a); break;
                default: throw new ArgumentException("Not an SFS value: " + value.GetType());
            }
            w.WriteEndArray();
        }

        private static SFSObject ReadObject(JsonElement e)
        {
            var obj = new SFSObject();
            foreach (var p in e.EnumerateObject())
                obj.Values[p.Name] = ReadValue(p.Value);
            return obj;
        }

        private static SFSArray ReadArray(JsonElement e)
        {
            var arr = new SFSArray();
            foreach (var item in e.EnumerateArray())
                arr.Values.Add(ReadValue(item));
            return arr;
        }

        private static object ReadValue(JsonElement pair)
        {
            var v = pair[1];
            switch (pair[0].GetString())
            {
                case "n": return null;
                case "b": return v.GetBoolean();
                case "i": return v.GetInt32();
                case "l": return v.GetInt64();
                case "s": return v.GetString();
                case "s[]":
                    var strings = new List<string>();
                    foreach (var s in v.EnumerateArray()) strings.Add(s.GetString());
                    return strings.ToArray();
                case "i[]":
                    var ints = new List<int>();
                    foreach (var i in v.EnumerateArray()) ints.Add(i.GetInt32());
                    return ints.ToArray();
                case "o": return ReadObject(v);
                case "a": return ReadArray(v);
                default: throw new FormatException("Unknown SFS type: " + pair[0].GetString());
            }
        }
    }
}
