/*
 * Builds Windows Forms tree nodes that show a type's methods and properties, turns such trees back
 * into member-path strings, and gathers types related to a set of input types. DisplayProperties
 * creates the root and hands each property to DisplaySubProperties, which recurses into property
 * types and swaps collection-typed properties for ContainerFlag nodes. Node tags (PropertyInfo,
 * MethodInfo or ContainerFlag) are what GetMemberString reads, so RetrieveTraversalStrings only
 * works on trees tagged this way. GetAllRelatedAndContainedTypes does not touch trees; it expands
 * types through the assemblies from GlobalVariables.pluginManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// Tag object for a node that stands for a collection; type holds the collection type and
    /// variableName the property name, which is null when DisplayProperties creates it for a root
    /// collection type.
    /// </summary>
    public class ContainerFlag
    {
        public ContainerFlag(Type t, string name = null)
        {
            type = t;
            variableName = name;
        }

        public Type type { get; set; }
        public string variableName { get; set; }
    }

    public class PropertyTrees
    {
        /// <summary>
        /// Collects base types, types assignable to each input type, nested types and the types of
        /// read/write properties, repeating the property and assignable steps maxLevels times per
        /// assembly. The list allows duplicates while it grows and is de-duplicated only at the
        /// end.
        /// </summary>
        public static Type[] GetAllRelatedAndContainedTypes(Type[] types, int maxLevels = 2)
        {
            List<Type> typesList = new List<Type>();
            foreach (var t in types)
            {
                if (t.BaseType != null && !t.BaseType.IsTypeSystem())
                    typesList.Add(t.BaseType);

                // The whole expansion runs once per loaded assembly, so typesList keeps growing
                // across assemblies and later passes rescan everything gathered so far.
                foreach (var assem in GlobalVariables.pluginManager.GetLoadedAssemblies())
                {
                    try
                    {
                        // If GetTypes throws (for example ReflectionTypeLoadException), this
                        // assembly is skipped entirely for this input type, including the
                        // expansion steps below.
                        typesList.AddRange(assem.GetTypes().Where(x => t.IsAssignableFrom(x)));
                    }
                    catch (Exception e)
                    {
                        continue;
                    }

                    List<Type> tempTypeList = new List<Type>();
                    foreach (var item in typesList)
                    {
                        tempTypeList.AddRange(item.GetNestedTypes());
                    }

                    // Nested types come from everything gathered so far plus the input type
                    // itself.
                    tempTypeList.AddRange(t.GetNestedTypes());
                    typesList.AddRange(tempTypeList.Distinct());

                    var currentLevel = 0;
                    // A do-while loop runs at least one pass even when maxLevels is zero or
                    // negative; with the default of 2 it runs exactly two passes.
                    do
                    {
                        tempTypeList.Clear();

                        foreach (var curr in typesList)
                        {
                            foreach (var x in curr.GetProperties())
                            {
                                try
                                {
                                    if (x.CanWrite && x.CanRead)
                                    {
                                        //potentionally instantiable if you're lucky. Need parameterless constructors.
                                        Type propType = x.PropertyType;
                                        Type valueType = null;
                                        // For a collection, the element type replaces the property
                                        // type; for a dictionary, both the key and the value types
                                        // are used.
                                        if (x.PropertyType.IsCollection())
                                        {
                                            if (x.PropertyType.IsDictionaryType())
                                            {
                                                var pair = x.PropertyType.GetKeyValuePair();
                                                propType = pair.Key.GetType();
                                                valueType = pair.Value.GetType();
                                            }
                                            else
                                            {
                                                // Single throws when the type does not have exactly
                                                // one generic argument; the catch below then skips
                                                // just this property.
                                                propType = x.PropertyType.GetGenericArguments().Single();
                                            }
                                        }

                                        if (!propType.IsTypeSystem())
                                        {
                                            tempTypeList.Add(propType);
                                            // The declaring type of a nested property type is also
                                            // added.
                                            if (propType.DeclaringType != null)
                                                tempTypeList.Add((propType.DeclaringType));
                                        }

                                        if (valueType != null && !valueType.IsTypeSystem())
                                        {
                                            tempTypeList.Add(valueType);
                                            if (valueType.DeclaringType != null)
                                                tempTypeList.Add((valueType.DeclaringType));
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            }
                        }

                        // New types are added only after the foreach over typesList ends, because
                        // adding to a List while enumerating it throws InvalidOperationException.
                        typesList.AddRange(tempTypeList.Distinct());

                        tempTypeList.Clear();
                        foreach (var curr in typesList)
                        {
                            // Adds every type in this assembly that can be assigned to any
                            // gathered type, so subclasses found in one pass are scanned for
                            // properties in the next.
                            tempTypeList.AddRange(assem.GetTypes().Where(x => curr.IsAssignableFrom(x)));
                        }

                        typesList.AddRange(tempTypeList.Distinct());

                        ++currentLevel;
                    } while (currentLevel < maxLevels);
                }
            }

            return typesList.Distinct().Where(x => !x.IsTypeSystem()).ToArray();
        }

        /// <summary>
        /// Walks Parent links up to the top node; a null input returns null.
        /// </summary>
        public static TreeNode GetRootNode(TreeNode node)
        {
            var currentRootNode = node;
            while (currentRootNode != null && currentRootNode.Parent != null)
                currentRootNode = currentRootNode.Parent;
            return currentRootNode;
        }

        //returns an HashSet of traversal strings for this node.
        //Does not account for duplicate traversals.
        //This also uses a stack to track depth.
        public static HashSet<string> RetrieveTraversalStrings(TreeNode node, ref int stack, int stackMax = 9000)
        {
            HashSet<string> traversalNodes = new HashSet<string>();
            if (stack++ >= stackMax)
                return traversalNodes;
            // An untagged node adds nothing itself; its children's strings still get a null
            // prefix, which concatenates as an empty string.
            if (GetMemberString(node) != null)
                traversalNodes.Add(GetMemberString(node));

            HashSet<string> tempStrings = new HashSet<string>();
            foreach (TreeNode currentNode in node.Nodes)
            {
                foreach (string subNode in RetrieveTraversalStrings(currentNode, ref stack, stackMax))
                {
                    tempStrings.Add(subNode);
                }
            }

            HashSet<string> toRemove = new HashSet<string>();
            HashSet<string> toAdd = new HashSet<string>();
            foreach (string traversal in tempStrings)
            {
                // Only strings that still begin with a member mark are prefixed with this node's
                // member; each such string is also kept with its first character removed.
                if (traversal[0] == '.' || traversal[0] == ':')
                {
                    toAdd.Add((GetMemberString(node)) + traversal);
                    toRemove.Add(traversal);
                }
            }

            foreach (string remove in toRemove)
            {
                tempStrings.Remove(remove);
                tempStrings.Add(remove.Substring(1));
            }

            foreach (string addString in tempStrings)
                traversalNodes.Add(addString);

            foreach (string addString in toAdd)
                traversalNodes.Add(addString);

            return traversalNodes;
        }

        /// <summary>
        /// Returns ".Name" for a property, ":Name" for a method, ".name[]" for a container, and
        /// null otherwise. Reflection returns runtime subclasses of PropertyInfo and MethodInfo, so
        /// the IsSubclassOf checks are what let those tags match. ContainerFlag is matched only by
        /// its exact type.
        /// </summary>
        private static string GetMemberString(TreeNode node)
        {
            if (node.Tag == null) return null;
            var tagType = node.Tag.GetType();
            string memberString = null;
            if (tagType == typeof(PropertyInfo) || tagType.IsSubclassOf(typeof(PropertyInfo)))
                memberString = "." + ((PropertyInfo) node.Tag).Name;
            else if (tagType == typeof(MethodInfo) || tagType.IsSubclassOf(typeof(MethodInfo)))
                memberString = ":" + ((MethodInfo) node.Tag).Name;
            else if (tagType == typeof(ContainerFlag))
                memberString = "." + ((ContainerFlag) node.Tag).variableName + "[]";

            return memberString;
        }

        /// <summary>
        /// Builds a root node named after the type. For a collection, an intermediate ContainerFlag
        /// node receives the element type's methods and properties. Methods are added before
        /// properties, and each property is expanded through DisplaySubProperties.
        /// </summary>
        public static TreeNode DisplayProperties(Type type)
        {
            if (type == null)
                return null;

            var treeNode = new TreeNode(type.Name) {};

            if (type != null)
            {
                TreeNode nodeIfCollection = null;
                if (type.IsCollection())
                {
                    nodeIfCollection = new TreeNode(type.Name)
                    {
                    };
                    var tag = new ContainerFlag(type);
                    nodeIfCollection.Tag = tag;
                    type = type.GetContainerItemType();

                    treeNode.Nodes.Add(nodeIfCollection);
                }

                var props = type.GetProperties();
                var methods = type.GetMethods();
                foreach (var m in methods)
                {
                    var methodNode = new TreeNode(m.Name)
                    {
                    };
                    if (nodeIfCollection == null)
                        treeNode.Nodes.Add(methodNode);
                    else
                        nodeIfCollection.Nodes.Add(methodNode);
                    methodNode.Tag = m;
                }

                var typesTraversed = new HashSet<Type>();
                foreach (var x in props)
                {
                    var propertyNode = new TreeNode(x.Name)
                    {
                    };
                    if (nodeIfCollection == null)
                        treeNode.Nodes.Add(propertyNode);
                    else
                        nodeIfCollection.Nodes.Add(propertyNode);

                    propertyNode.Tag = x;
                    // The property node is still added, but a property type seen earlier under
                    // this root is not expanded again, so its node stays without children.
                    if (typesTraversed.Contains(x.PropertyType))
                    {
                        //properties for this type have already been enumerated under an earlier node.
                        continue;
                    }

                    // A fresh counter for each top-level property means the 250-call cap in
                    // DisplaySubProperties applies per property, not per tree.
                    int callStack = 0;

                    DisplaySubProperties(propertyNode, ref callStack);
                    typesTraversed.Add(x.PropertyType);
                }
            }

            return treeNode;
        }

        /// <summary>
        /// Appends a node tagged with its MethodInfo for each public method of the type.
        /// </summary>
        public static void DisplayMethods(TreeNode node, Type type)
        {
            var methods = type.GetMethods();
            foreach (var x in methods)
            {
                var method = new TreeNode(x.Name)
                {Tag = x };
                if (!node.Nodes.Contains(method))
                    node.Nodes.Add(method);
            }
        }

        /// <summary>
        /// The node's tag must be a PropertyInfo, or the casts throw InvalidCastException. The
        /// method adds the property type's methods, then its properties, each recursing with the
        /// shared counter.
        /// </summary>
        public static void DisplaySubProperties(TreeNode node, ref int stack, int stackMax = 250)
        {
            // The counter is shared by the whole recursion from one property and never
            // decremented. Once it reaches stackMax, later property nodes are still added but get
            // no children.
            if (stack++ >= stackMax)
                return;
            if (node.Tag != null)
            {
                var type = ((PropertyInfo) node.Tag).PropertyType;
                DisplayMethods(node, type);

                TreeNode nodeIfCollection = null;
                // A collection-typed property is replaced by a ContainerFlag node at the same
                // level: in the parent, or at the tree view's root, or under the node itself when
                // it is detached.
                if (type.IsCollection())
                {
                    var tag = new ContainerFlag(type, ((PropertyInfo) node.Tag).Name);
                    nodeIfCollection = new TreeNode(tag.variableName)
                    {
                        Tag = tag

                    };

                    type = type.GetContainerItemType();

                    if (node.Parent != null)
                        node.Parent.Nodes.Add(nodeIfCollection);
                    else
                    {
                        var treeView = node.TreeView;
                        if (treeView != null)
                            treeView.Nodes.Add(nodeIfCollection);
                        else
                            node.Nodes.Add(nodeIfCollection);
                    }

                    // Detaches the original property node; the element type's properties then go
                    // under the container node.
                    node.Remove();
                }

                if (type != typeof(PropertyInfo))
                {
                    var props = type.GetProperties();
                    for (var i = 0; i < props.Length; ++i)
                    {
                        var x = props[i];
                        // Indexers are skipped because they need index arguments.
                        if (x.GetIndexParameters().Count() == 0)
                        {
                            var propertyNode = new TreeNode(x.Name)
                            {
                                Tag = x
                            };

                            if (nodeIfCollection == null)
                                node.Nodes.Add(propertyNode);
                            else nodeIfCollection.Nodes.Add(propertyNode);

                            // No cycle check exists apart from the counter, so a type that refers
                            // to itself expands until stackMax is reached.
                            DisplaySubProperties(propertyNode, ref stack);
                        }
                    }
                }
            }
        }
    }
}
