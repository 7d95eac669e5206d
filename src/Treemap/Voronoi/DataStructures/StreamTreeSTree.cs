/*
 * Two parallel trees, one holding Polygon values and one holding doubles, whose nodes get
 * path-like identifiers. Each tree's constructor makes a root with identifier "0". AddChild then
 * names each child from its parent's identifier and its position among its siblings.
 */
using Treemap.Voronoi.DataStructures;
using System.Collections.Generic;
using UnityEngine;

namespace Treemap.Voronoi.DataStructures
{
    public class PolygonNode
    {
        public string Identifier;
        public Polygon NodeValue;

        public PolygonNode(Polygon attrValue)
        {
            NodeValue = attrValue;
            Children = new List<PolygonNode>();
        }
        public List<PolygonNode> Children { get; set; }
        public void AddChild(PolygonNode child)
        {
            // The identifier is the parent's identifier, an underscore, and the sibling count
            // before the add. So the root's children become "0_0" and "0_1", and the second child
            // of "0_1" is "0_1_1". The parent must already have an identifier. If a node already
            // has children when it is added, their identifiers are not renamed.
            child.Identifier = Identifier + "_" + Children.Count;
            Children.Add(child);
        }
    }
    public class PolygonTree
    {
        public PolygonTree(Polygon attrRootValue)
        {
            Root = new PolygonNode(attrRootValue);
            Root.Identifier = "0";
        }
        public PolygonNode Root { get; set; }
    }


    public class DoubleNode
    {
        public string Identifier;
        public double NodeValue;
        public bool useful;
        public int index;

        public DoubleNode(double attrValue)
        {
            NodeValue = attrValue;
            Children = new List<DoubleNode>();
        }
        public List<DoubleNode> Children { get; set; }
        public void AddChild(DoubleNode child)
        {
            // Same naming as PolygonNode.AddChild. The count is read before Add, so sibling
            // indices start at zero.
            child.Identifier = Identifier + "_" + Children.Count;
            Children.Add(child);
        }
    }
    public class DoubleTree
    {
        public DoubleTree(double attrRootValue)
        {
            Root = new DoubleNode(attrRootValue);
            Root.Identifier = "0";
        }
        public DoubleNode Root { get; set; }
    }
}
