// Stand-in for UnityEngine's JsonUtility: the fields Unity serializes (public and [SerializeField], nested [Serializable] classes, arrays, lists), written and read by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object _obj)
        {
            return ToJson(_obj, false);
        }

        public static string ToJson(object _obj, bool _prettyPrint)
        {
            if (_obj == null)
            {
                return string.Empty;
            }
            // Newtonsoft writes whatever value it is given, so an array here becomes a JSON array;
            // Unity's ToJson of an array gives "{}".
            return JsonConvert.SerializeObject(_obj, _prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        }

        public static T FromJson<T>(string _json)
        {
            if (string.IsNullOrEmpty(_json))
            {
                return default(T);
            }
            // Newtonsoft reads a top-level JSON array into an array or list type here; Unity's
            // FromJson throws an ArgumentException for JSON that is not an object.
            return JsonConvert.DeserializeObject<T>(_json, s_settings);
        }

        /// <summary>Picks exactly the fields Unity serializes; properties are left out.</summary>
        private sealed class UnityFieldsContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type _objectType)
            {
                return SerializationRules.GetFields(_objectType).Where(field => !typeof(Object).IsAssignableFrom(field.FieldType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo _member, MemberSerialization _memberSerialization)
            {
                JsonProperty property = base.CreateProperty(_member, _memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type _objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(_objectType);
                if (contract.DefaultCreator == null && !_objectType.IsAbstract && !_objectType.IsInterface)
                {
                    contract.DefaultCreator = () => SerializationRules.CreateInstance(_objectType);
                }
                return contract;
            }
        }
    }
}
