/*
 * Lets DataContractSerializer write types that its known-type resolver cannot name: such a type is
 * written under its assembly-qualified name in a fixed namespace, and on read that namespace marks
 * names to load back by type name, while all other names go to the default resolver.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace MyFirstApp
{
    /// <summary>
    /// Support for Generic on Serialization Windows Store Apps
    /// </summary>
    public class GenericTypeResolver : DataContractResolver
    {
        /// <summary>
        /// Marker namespace that ResolveName uses to recognise names written by TryResolveType.
        /// </summary>
        private const string RESOLVER_NAMESPACE = "http://www.typeresolver.example/WinRT/genericTypeResolver";

        public override Type ResolveName(string typeName,
            string typeNamespace,
            Type declaredType,
            DataContractResolver knownTypeResolver)
        {
            if (typeNamespace == GenericTypeResolver.RESOLVER_NAMESPACE)
            {
                return Type.GetType(typeName);
            }
            else
            {
                return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
            }
        }

        public override bool TryResolveType(Type type,
            Type declaredType,
            DataContractResolver knownTypeResolver,
            out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
        {
            if (!knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
            {
                XmlDictionary dictionary = new XmlDictionary();
                typeName = dictionary.Add(type.AssemblyQualifiedName);
                typeNamespace = dictionary.Add(RESOLVER_NAMESPACE);
            }
            // Always true, so every type gets a name, either from the default resolver or from the
            // fallback.
            return true;
        }

    }
}
