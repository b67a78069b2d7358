/*
 * Reads a value from an object by following a dot-separated path of field or property names, so
 * that "a.b" means model.a.b. The path is resolved once into a linked chain of nodes: a head node
 * holding the root type, then one node per segment carrying the reflected member and a delegate
 * that reads it. GetTargetValue builds that chain on first use, or when the model's type no longer
 * fits the head, and then walks it, feeding each value in as the next container. Setting
 * TargetPath discards the chain, so the next read rebuilds it.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Reflection;

namespace frame8.Logic.Misc.Reflection
{
    /// <summary>
    /// A tool to provide value feched from a target reflected class object, using a string pointing the value you want to fetch.
    /// </summary>
    public class DeepObjectReflector
    {
        string _TargetPath;

        public DeepObjectReflector(string targetPath)
        {
            _TargetPath = targetPath;
        }

        public string TargetPath
        {
            get { return _TargetPath; }
            // Clearing the cache forces the next GetTargetValue to rebuild the chain for the new
            // path.
            set { _TargetPath = value; _DataNode = null; }
        }

        /// <summary>
        /// Head of the cached chain. It holds only the root type and is skipped when reading
        /// values.
        /// </summary>
        DataNode _DataNode;

        class DataNode
        {
            public Type type;
            public string name;

            public FieldInfo fieldInfo;

            public PropertyInfo propertyInfo;

            public Func<object, object> GetValueDelegate;

            public DataNode next;

            public object GetFieldValue(object container)
            {
                return fieldInfo.GetValue(container);
            }

            public object GetPropertyValue(object container)
            {
                return propertyInfo.GetValue(container, null);
            }
        }

        /// <summary>
        /// Each segment is looked up on the declared type of the previous segment, not on the
        /// runtime type of its value. A path into a member that exists only on a subclass therefore
        /// fails here.
        /// </summary>
        void CollectAndCacheDataNodes(Type rootType)
        {
            var propertyTokens = _TargetPath.Split('.');
            var propertyDepth = propertyTokens.Length;
            string tokenProcessed;
            _DataNode = new DataNode { type = rootType };
            var currentDataNode = _DataNode;
            for (var i = 0; i < propertyDepth; i++)
            {
                tokenProcessed = propertyTokens[i];
                var newDataNode = new DataNode { name = tokenProcessed };
                // GetField(string) and GetProperty(string) see public members only, and a field
                // wins over a property with the same name.
                newDataNode.fieldInfo = currentDataNode.type.GetField(tokenProcessed);
                if (newDataNode.fieldInfo == null)
                {
                    newDataNode.propertyInfo = currentDataNode.type.GetProperty(tokenProcessed);
                    if (newDataNode.propertyInfo == null)
                    {
                        // The partial chain is dropped before throwing, so the next call starts
                        // over instead of reading through an incomplete chain.
                        _DataNode = null;
                        throw new UnityException("No field or property found with name "+tokenProcessed+" at fieldPath segment "+i+" in class "+currentDataNode.type.FullName);
                    }
                    else
                    {
                        newDataNode.type = newDataNode.propertyInfo.PropertyType;
                        newDataNode.GetValueDelegate = new Func<object, object>(newDataNode.GetPropertyValue);
                    }
                }
                else
                {
                    newDataNode.type = newDataNode.fieldInfo.FieldType;
                    newDataNode.GetValueDelegate = new Func<object, object>(newDataNode.GetFieldValue);
                }

                currentDataNode.next = newDataNode;
                currentDataNode = newDataNode;
            }
        }

        /// <summary>
        /// Gets the target value reflected from specified model.
        /// </summary>
        public object GetTargetValue(object model)
        {
            var modelType = model.GetType();
            // A cached chain is reused for any model assignable to the head type, so models of a
            // subclass share the base-type chain; any other type triggers a rebuild.
            if (_DataNode == null || !(_DataNode.type.IsAssignableFrom(modelType)))
            {
                // build data nodes first time or rebuild if the model type doesn't match the cached nodes
                CollectAndCacheDataNodes(modelType);
            }

            var currentNode = _DataNode;
            object currentContainer = model;
            object currentValue = null;
            while ((currentNode = currentNode.next) != null)
            {
                // A null link before the last segment ends the walk with null instead of an
                // exception, while a null final value is simply returned.
                if (currentContainer == null)
                    return null; // current container is null but request field is still not reached
                currentValue = currentNode.GetValueDelegate(currentContainer);
                currentContainer = currentValue;
            }
            return currentValue;
        }
    }
}
