/*
 * Reflects over a type once and caches its fields and, optionally, its properties in parallel
 * lists of members, names and types, so that later lookups by name are list searches rather than
 * reflection calls. Initialize stores the type and flags and calls ReloadFields, which clears
 * every list and refills it; calling Initialize again retargets the same object. Fields come
 * first, then backing fields matched by naming convention, then properties. The same index refers
 * to one member across allMembersInfos, allMembersTypes and allMembersNames. When inherited
 * members are wanted, the static helpers walk the base-class chain and merge the results with a
 * comparer keyed on declaring type and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace frame8.Logic.Misc.Reflection
{
    /// <summary>
    /// A tool for reading type information from a class. Allows to introspect public (or private if bindinf flags say so), fields and properties.
    /// Allows getting field or property type by queying an unified member info list (contaning all sort of members allowed). There are also useful lists containing only fields, only properties, etc...
    /// </summary>
    public class TypeInfo
    {
        public System.Type type;

        public List<FieldInfo> fieldsInfos;

        /// <summary>
        /// To instantiate this you need to setup `includeProperties` flag to TRUE.
        /// </summary>
        public List<PropertyInfo> propertiesInfos;

        public List<MemberInfo> allMembersInfos;
        public List<Type> allMembersTypes;

        public List<string> fieldsNames;
        /// <summary>
        /// To instantiate this you need to setup `includeProperties` flag to TRUE.
        /// </summary>
        public List<string> propertiesNames;

        public List<string> allMembersNames;

        /// <summary>
        /// Instance members of any visibility; static members are left out unless a caller passes
        /// other flags.
        /// </summary>
        private const BindingFlags DEFAULT_BINDING_FLAGS_FOR_MEMBER_QUERY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public BindingFlags bindingFlags;

        public TypeInfo(System.Type type, bool includeInheritedMembers, bool includeProperties, BindingFlags bindingFlags = DEFAULT_BINDING_FLAGS_FOR_MEMBER_QUERY)
        {
            Initialize(type, includeInheritedMembers, includeProperties, bindingFlags);
        }

        /// <summary>
        /// GetFields on a derived type does not return private fields declared by its base classes.
        /// This method therefore queries each class in the chain from type up to, but not
        /// including, object and merges the results.
        /// </summary>
        public static FieldInfo[] GetFieldInfosIncludingBaseClasses(Type type, BindingFlags bindingFlags)
        {
            FieldInfo[] fieldInfos = type.GetFields(bindingFlags);

            // If this class doesn't extend anything, no need to reflect over it, so just return straight back
            if (type.BaseType == typeof(object))
            {
                return fieldInfos;
            }
            else // Otherwise, recursively walk up the hierarchy, getting private fields and adding them to list
            {
                System.Type baseType = type;
                var comparer = new MemberInfoComparer<FieldInfo>();
                // Inherited fields can come back from both the derived class and the declaring
                // class with the same DeclaringType, and the set keeps one copy. Same-named
                // private fields in different classes stay distinct.
                HashSet<FieldInfo> fieldSet = new HashSet<FieldInfo>(fieldInfos, comparer);

                // The loop starts at type itself, whose fields are already in the set, so the
                // first pass adds nothing new.
                while (baseType != typeof(object))
                {
                    fieldInfos = baseType.GetFields(bindingFlags);
                    fieldSet.UnionWith(fieldInfos);
                    baseType = baseType.BaseType;
                }
                return fieldSet.ToArray();
            }
        }

        /// <summary>
        /// Same walk and merge as the field version, applied to properties.
        /// </summary>
        public static PropertyInfo[] GetPropertyInfosIncludingBaseClasses(Type type, BindingFlags bindingFlags)
        {
            var propertyInfos = type.GetProperties(bindingFlags);

            // If this class doesn't extend anything, no need to reflect over it, so just return straight back
            if (type.BaseType == typeof(object))
            {
                return propertyInfos;
            }
            else // Otherwise, recursively walk up the hierarchy, getting private properties and adding them to list
            {
                System.Type baseType = type;
                var comparer = new MemberInfoComparer<PropertyInfo>();
                HashSet<PropertyInfo> propertySet = new HashSet<PropertyInfo>(propertyInfos, comparer);

                while (baseType != typeof(object))
                {
                    propertyInfos = baseType.GetProperties(bindingFlags);
                    propertySet.UnionWith(propertyInfos);

                    baseType = baseType.BaseType;
                }
                return propertySet.ToArray();
            }
        }

        public void Initialize(Type type, bool includeInheritedMembers, bool includeProperties, BindingFlags bindingFlags = DEFAULT_BINDING_FLAGS_FOR_MEMBER_QUERY)
        {
            this.type = type;
            // Lists are created only once and then reused, because ReloadFields clears them. A
            // list reference held by a caller keeps reflecting the latest type.
            if (fieldsInfos == null)
                fieldsInfos = new List<FieldInfo>();
            if (propertiesInfos == null)
                propertiesInfos = new List<PropertyInfo>();

            if (allMembersInfos == null)
                allMembersInfos = new List<MemberInfo>();
            if (allMembersTypes == null)
                allMembersTypes = new List<Type>();

            if (fieldsNames == null)
                fieldsNames = new List<string>();
            if (propertiesNames == null)
                propertiesNames = new List<string>();

            if (allMembersNames == null)
                allMembersNames = new List<string>();

            // The flags must be stored before ReloadFields runs, because it reads them.
            this.bindingFlags = bindingFlags;
            ReloadFields(includeInheritedMembers, includeProperties);
        }

        public FieldInfo GetFieldInfo(string name)
        {
            // IndexOf returns the first entry, so when two classes in the hierarchy declare fields
            // with the same name, the one listed first wins.
            var index = fieldsNames.IndexOf(name);
            if (index >= 0)
                return fieldsInfos[index];
            return null;
        }

        public PropertyInfo GetPropertyInfo(string name)
        {
            var index = propertiesNames.IndexOf(name);
            if (index >= 0)
                return propertiesInfos[index];
            return null;
        }

        public MemberInfo GetMemberInfo(string name)
        {
            var index = allMembersNames.IndexOf(name);
            if (index >= 0)
                return allMembersInfos[index];
            return null;
        }

        public Type GetMemberType(string name)
        {
            var index = allMembersNames.IndexOf(name);
            if (index >= 0)
                return allMembersTypes[index];
            return null;
        }

        /// <summary>
        /// Clears and then rebuilds every list, so indexes stay aligned across the parallel lists.
        /// </summary>
        void ReloadFields(bool includeInheritedMembers, bool includeProperties)
        {
            fieldsInfos.Clear();
            fieldsNames.Clear();
            propertiesInfos.Clear();
            allMembersInfos.Clear();
            allMembersTypes.Clear();
            propertiesNames.Clear();
            allMembersNames.Clear();

            var flags = bindingFlags;
            // DeclaredOnly limits the query to members declared on type itself; without it,
            // inherited public and protected members would also be returned.
            if (!includeInheritedMembers)
                flags |= BindingFlags.DeclaredOnly;

            if (includeInheritedMembers)
                fieldsInfos.AddRange(GetFieldInfosIncludingBaseClasses(type, flags));
            else
                fieldsInfos.AddRange(type.GetFields(flags));

            foreach (var f in fieldsInfos)
            {
                fieldsNames.Add(f.Name);
                allMembersInfos.Add(f);
                allMembersTypes.Add(f.FieldType);
                allMembersNames.Add(f.Name);
            }

            PropertyInfo[] lpi;
            if (includeInheritedMembers)
                lpi = GetPropertyInfosIncludingBaseClasses(type, flags);
            else
                lpi = type.GetProperties(flags);

            var lpiLength = lpi.Length;
            for (var i = 0; i < lpiLength; i++)
            {
                var p = lpi[i];
                var propertyName = p.Name;
                // Properties whose name does not begin with a letter skip the backing-field search
                // and are only recorded as properties.
                if (char.IsLetter(propertyName[0]))
                {
                    // Three candidate names are tried in order. For a property named speed they
                    // are m_Speed, then _Speed (the first name minus its leading m), then _speed.
                    var fieldName = "m_" + char.ToUpper(propertyName[0]) + propertyName.Substring(1);
                    // The lookup uses the same flags as the field query, so it searches type and
                    // whatever those flags reach of its bases.
                    var possibleMatchingField = type.GetField(fieldName, flags);
                    if (possibleMatchingField == null) // try again without starting "m_":
                    {
                        fieldName = fieldName.Substring(1);
                        possibleMatchingField = type.GetField(fieldName, flags);
                        if (possibleMatchingField == null) // probably starts with "_"
                        {
                            fieldName = "_" + propertyName;
                            possibleMatchingField = type.GetField(fieldName, flags);
                        }
                    }

                    if (possibleMatchingField != null)
                    {
                        // If the candidate is already in fieldsNames, the loop continues and the
                        // property itself is dropped, even when includeProperties is true. For a
                        // property speed whose field _speed is already listed, only _speed
                        // appears.
                        if (!fieldsNames.Contains(fieldName))
                        {
                            // A candidate whose type differs from the property's type is not
                            // added, and the property is then handled as if no field matched.
                            if (possibleMatchingField.FieldType == p.PropertyType)
                            {
                                fieldsInfos.Add(possibleMatchingField);
                                allMembersInfos.Add(possibleMatchingField);
                                allMembersTypes.Add(possibleMatchingField.FieldType);
                                fieldsNames.Add(fieldName);
                                allMembersNames.Add(fieldName);
                            }
                        }
                        else
                            continue;
                    }
                }
                // Without includeProperties the property lists stay empty, so properties never
                // reach the combined lists.
                if (includeProperties)
                {
                    propertiesInfos.Add(p);
                    propertiesNames.Add(propertyName);
                }
            }

            // Properties enter the combined lists only after every field, so a property's combined
            // index equals the field count plus its index in propertiesInfos.
            foreach (var p in propertiesInfos) {
                allMembersInfos.Add(p);
                allMembersTypes.Add(p.PropertyType);
            }
            // Names are appended in the same order as the infos and types above, which keeps the
            // three combined lists aligned.
            allMembersNames.AddRange(propertiesNames);
        }

        private class MemberInfoComparer<T> : IEqualityComparer<T> where T : MemberInfo
        {
            /// <summary>
            /// ReflectedType is ignored, so the same member reached through a derived class and
            /// through its declaring class compares equal.
            /// </summary>
            public bool Equals(T x, T y)
            {
                return x.DeclaringType == y.DeclaringType && x.Name == y.Name;
            }

            public int GetHashCode(T obj)
            {
                // Hashes the same two parts that Equals compares, as HashSet requires.
                return obj.Name.GetHashCode() ^ obj.DeclaringType.GetHashCode();
            }
        }
    }
}
