/*
 * Builds a weighted attribute tree shaped by a field type, hands it with a boundary polygon to a
 * VoronoiTreemap, and drives that treemap's computation. GenerateTree first grows parent nodes
 * under the root with makeParents and collects those flagged useful. It then attaches nodesNumber
 * leaves to parents chosen per field type, and sums leaf values up the tree before creating the
 * treemap. Compute steps the treemap and raises ComputeDone after every step. The boundary list is
 * shared by reference, and setBoundary forwards a new one once a treemap exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Treemap.Voronoi;
using Treemap.Voronoi.Algorithm;

/**
 * Single contact point for building and computing a Voronoi treemap.
 */

namespace Treemap.Voronoi {
    public class VoronoiTreemapManager {

        /// <summary>
        /// Raised after every Compute call, whether or not the layout has finished.
        /// </summary>
        public Action ComputeDone;

        public VoronoiTreemap treemap;
        /// <summary>
        /// Flat x,y list of polygon corners, kept so that GenerateTree can hand it to a treemap
        /// created later.
        /// </summary>
        private List<double> Boundary;

        public VoronoiTreemapManager(List<double> _newBoundary) {
            setBoundary (_newBoundary);
        }

        public void setBoundary (List<double> b){
            this.Boundary = b;
            if (treemap != null) {
                treemap.Boundary = b;
            }
        }

        /// <summary>
        /// For a leaf whose index selects a list entry with exactly one child, removes the leaf
        /// from the list and from that entry's children, then rescans from the start. Returning at
        /// once stops the loop from continuing over the list it has just changed.
        /// </summary>
        private void removeAllSingleChilds(List<DataStructures.DoubleNode> childNodes) {
            foreach(DataStructures.DoubleNode ch in childNodes) {
                if (ch.Children.Count == 0 && childNodes.Count > ch.index) {
                    if (childNodes [ch.index].Children.Count == 1) {
                        // found single child
                        Debug.Log ("found single child " + ch.index);
                        childNodes.Remove (ch);
                        childNodes [ch.index].Children.Remove (ch);
                        this.removeAllSingleChilds (childNodes);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Flags every leaf useful and every node with children not useful, and returns the leaf
        /// count; Symmetry repeats its rounds until that count reaches maxcuts.
        /// </summary>
        private int checkForUsefulNodes(List<DataStructures.DoubleNode> childNodes) {
            int count = 0;
            foreach(DataStructures.DoubleNode ch in childNodes) {
                if (ch.Children.Count == 0) {
                    ch.useful = true;
                    count++;
                    continue;
                }
                ch.useful = false;
            }
            return count;
        }

        /// <summary>
        /// Starts from the first node and switches only on a strictly smaller child count, so ties
        /// keep the earlier node. With notzero, leaves are passed over, but the starting node is
        /// kept even when it has no children.
        /// </summary>
        private DataStructures.DoubleNode nodeWithLowestChildrenCount(List<DataStructures.DoubleNode> childNodes, bool notzero = false) {
            DataStructures.DoubleNode res = childNodes [0];
            foreach(DataStructures.DoubleNode ch in childNodes) {
                int childCount = ch.Children.Count;
                if (notzero && childCount == 0 && notzero) {
                    continue;
                }
                if (childCount < res.Children.Count) {
                    res = ch;
                }
            }
            return res;
        }

        private DataStructures.DoubleNode nodeWithHighestChildrenCount(List<DataStructures.DoubleNode> childNodes) {
            DataStructures.DoubleNode res = childNodes [0];
            foreach(DataStructures.DoubleNode ch in childNodes) {
                int childCount = ch.Children.Count;
                if (childCount > res.Children.Count) {
                    res = ch;
                }
            }
            return res;
        }

        /// <summary>
        /// Grows the upper tree in place: each new node gets a value near 1, is appended to
        /// nodesArray and is attached to a parent, so GenerateTree can address parents by list
        /// position.
        /// </summary>
        private void makeParents(List<DataStructures.DoubleNode> nodesArray, FieldGenerator.FieldType fieldType, int maxcuts = 1, int maxnodes = 10) {
            float spreadRandomPow = 0.025f;
            Debug.Log ("preparing parents");
            switch (fieldType) {
            // Example: maxcuts 3 adds list entries 1, 2 and 3 under the root, with values 10,
            // about 1 and about 1.
            case FieldGenerator.FieldType.Big:
                int buildedCuts = 1;
                while (buildedCuts <= maxcuts) {
                    DataStructures.DoubleNode parentNode = null;
                    DataStructures.DoubleNode childNode = new DataStructures.DoubleNode (1 + Utils.randomSpread (spreadRandomPow));
                    if (buildedCuts == 1){
                        childNode.NodeValue = 10;
                    }
                    parentNode = nodesArray [0];
                    childNode.index = nodesArray.Count;
                    nodesArray.Add (childNode);
                    parentNode.AddChild (childNode);
                    Debug.Log ("<color=orange>adding parentNode </color>" + buildedCuts);
                    buildedCuts++;
                }
                break;
            // Each round attaches a child to the node with the fewest children, ignoring leaves,
            // and sets that parent's value to 1. Example: maxcuts 2 puts two children under the
            // root, which gives two leaves and ends the recursion.
            case FieldGenerator.FieldType.Symmetry:
                buildedCuts = maxcuts;
                while (buildedCuts > 0) {
                    DataStructures.DoubleNode parentNode = null;
                    DataStructures.DoubleNode childNode = new DataStructures.DoubleNode (1 + Utils.randomSpread (spreadRandomPow));
                    buildedCuts--;
                    parentNode = nodeWithLowestChildrenCount (nodesArray, true);
                    parentNode.NodeValue = 1;
                    childNode.index = nodesArray.Count;
                    nodesArray.Add (childNode);
                    parentNode.AddChild (childNode);
                    Debug.Log ("<color=orange>adding parentNode </color>" + buildedCuts);
                }
                if (this.checkForUsefulNodes (nodesArray) < maxcuts) {
                    this.makeParents (nodesArray, fieldType, maxcuts, maxnodes);
                }
                break;
            // Builds a chain of maxcuts nodes in which each one is the child of the one before,
            // all flagged useful.
            case FieldGenerator.FieldType.Corners:
                int lastIndex = 0;
                for (int i = 0; i < maxcuts; i++) {
                    DataStructures.DoubleNode childNode = new DataStructures.DoubleNode (1 + Utils.randomSpread (spreadRandomPow));
                    nodesArray.Add (childNode);
                    childNode.index = nodesArray.Count-1;
                    childNode.useful = true;
                    nodesArray [lastIndex].AddChild (childNode);
                    lastIndex = childNode.index;
                }
                break;
            // Cuts, Circles and DeepBranching add maxcuts useful children directly under the root;
            // for Circles the root is useful too.
            default:
                int leftCuts = maxcuts;
                if (fieldType == FieldGenerator.FieldType.Circles) {
                    nodesArray [0].useful = true;
                }
                buildedCuts = 1;
                while (buildedCuts <= leftCuts) {
                    DataStructures.DoubleNode childNode = new DataStructures.DoubleNode (1 + Utils.randomSpread (spreadRandomPow));
                    nodesArray.Add (childNode);
                    nodesArray [0].AddChild (childNode);

                    childNode.useful = true;
                    childNode.index = nodesArray.Count;
                    Debug.Log ("<color=orange>adding parentNode </color>" + buildedCuts);
                    buildedCuts++;
                }
                break;
            }
        }

        /// <summary>
        /// Each leaf is valued between 2 and 7 unless the field type overrides it. Afterwards every
        /// inner node's value is replaced by the sum of its children, so a value set on a parent
        /// here lasts only while it has no children.
        /// </summary>
        public void GenerateTree(int nodesNumber, double eThreshold, int maxiter, FieldGenerator.FieldType fieldType, int maxcuts = 1) {
            Debug.Log ("generating tree with nodesNumber " + nodesNumber+ " field type <color=white>" + fieldType + "</color> and cuts " + maxcuts);
            float spreadRandomPow = 0.015f;
            DataStructures.DoubleTree dtree = new DataStructures.DoubleTree (1d);
            List<DataStructures.DoubleNode> listNodes = new List<DataStructures.DoubleNode> ();
            listNodes.Add (dtree.Root);
            makeParents (listNodes, fieldType, maxcuts, nodesNumber);
            int nodesTotal = nodesNumber;
            // field of parent nodes
            List<int> usefulIndex = new List<int> ();
            foreach(DataStructures.DoubleNode ch in listNodes) {
                if (ch.useful) {
                    usefulIndex.Add (ch.index);
                    Debug.Log ("<color=yellow>usefulIndex </color> = " + ch.index);
                }
            }
            Debug.Log ("<color=violet>listnodes length (root + parents) </color> = " + listNodes.Count);
            int lastIndex = 0;
            int n = 0;
            while (nodesNumber > 0) {
                double nodeValue = UnityEngine.Random.Range (2f, 7f);
                switch (fieldType) {
                // Round-robin over the useful nodes: with useful indexes [1, 2], nodesNumber 5, 4
                // and 3 send leaves to 2, 1 and 2.
                case FieldGenerator.FieldType.Symmetry:
                    // union circle
                    lastIndex = nodesNumber % usefulIndex.Count; // n % useful.length
                    lastIndex = usefulIndex [lastIndex];
                    if (usefulIndex.Count == 1) {
                        lastIndex = usefulIndex.FirstOrDefault ();
                    }
                    nodeValue = 1 + Utils.randomSpread (spreadRandomPow);
                    listNodes [lastIndex].NodeValue = nodeValue;
                    break;
                case FieldGenerator.FieldType.Circles:
                    // For the first two thirds of the nodes, the target is a random child of the
                    // root (1..maxcuts). After that, nodes go to the root.
                    lastIndex = nodesNumber > nodesTotal / 3f ? UnityEngine.Random.Range (1, usefulIndex.Count) : 0;
                    break;
                case FieldGenerator.FieldType.Big:
                    // The first maxcuts nodes land one at a time under the Big children with a
                    // larger weight, scaled by the child's own, so the child of value 10 stays the
                    // biggest; the rest go to the root with a weight near 0.2.
                    if (Math.Abs(nodesNumber - nodesTotal) < maxcuts) {
                        nodeValue = UnityEngine.Random.Range(0.6f, 1.0f);
                        // Example: maxcuts 3 and nodesTotal 10 let nodesNumber 10, 9 and 8 pass
                        // the test, and their leaves go to entries 2, 1 and 3.
                        lastIndex = 1 + (nodesNumber % maxcuts);
                        nodeValue *= listNodes [lastIndex].NodeValue;
                    } else {
                        nodeValue = 0.2 + Utils.randomSpread (spreadRandomPow);
                        lastIndex = 0;
                    }
                    break;
                // Example: useful chain [1, 2, 3] receives one leaf each, with values 2, 3 and 4.
                // After that lastIndex is 3, which is not below the count, so the rest stay on
                // node 3 with random values.
                case FieldGenerator.FieldType.Corners:
                    if (lastIndex < usefulIndex.Count){
                        lastIndex = usefulIndex [n];
                        n++;
                        nodeValue = n + 1;
                    }
                    break;
                default:
                    // Example: maxcuts 3 sends nodesNumber 5, 4 and 3 to entries 3, 2 and 1.
                    lastIndex = 1 + nodesNumber % maxcuts;
                    nodeValue = 1 + Utils.randomSpread(spreadRandomPow);
                    break;
                }

                DataStructures.DoubleNode node = new DataStructures.DoubleNode (nodeValue);
                listNodes.Add (node);
                listNodes [lastIndex].AddChild (node);
                if (listNodes [lastIndex].Children.Count > 0) {
                    nodesNumber--;
                }
            }

            this.UpdateAttributesForTree (dtree.Root, false);
            treemap = new VoronoiTreemap (dtree, Boundary, eThreshold, maxiter);
        }

        /// <summary>
        /// The treemap sets done when the layout is finished; ComputeDone fires in either case, so
        /// listeners also see partial steps.
        /// </summary>
        public bool Compute(float framelimit = 0) {
            bool done = false;
            treemap.Compute (out done, framelimit);
            if (ComputeDone != null) {
                ComputeDone ();
            }
            return done;
        }

        public DataStructures.PolygonNode GetRootPolygon () {
            return treemap.currentPolygonTree.Root;
        }
        public DataStructures.DoubleNode GetRootAttribute () {
            return treemap.currentAttrTree.Root;
        }

        /// <summary>
        /// Does nothing before GenerateTree has run; the tree sums are recomputed only when the
        /// treemap returns true for the new attribute.
        /// </summary>
        public void UpdateAttributeForNode(string identifier, float newAttribute) {
            if (treemap == null) {
                return;
            }
            bool attributeNonZero = treemap.UpdateAttribute (identifier, newAttribute);
            if (attributeNonZero) {
                UpdateAttributesForTree (treemap.currentAttrTree.Root, false);
            }
        }

        /// <summary>
        /// Post-order sum: a leaf returns its value (first set to 1 when generateW is on), and an
        /// inner node takes the sum of its children. Zero-valued children are collected and removed
        /// only after the loop, which leaves node.Children unchanged while it is enumerated.
        /// Example: A with leaves 2 and 3 plus B with leaf 4 gives A = 5 and a root of 9.
        /// </summary>
        private double UpdateAttributesForTree(DataStructures.DoubleNode node, bool generateW) {

            // Base case, if there are no children-> return weight of node (w)
            if(node.Children.Count == 0) {
                if (generateW) {
                    node.NodeValue = 1;
                }
                return node.NodeValue;
            }

            double childrenWeightSum = 0; // sum of the attributes
            List<String> childsToRemoveIndexes = new List<string> ();
            foreach(DataStructures.DoubleNode ch in node.Children) {
                double childrenWeight = UpdateAttributesForTree(ch, generateW);
                childrenWeightSum += childrenWeight;
                if (childrenWeight == 0) {
                    Debug.Log ("Child " + ch.Identifier + " has zero attribute   " + Time.time);
                    childsToRemoveIndexes.Add (ch.Identifier);
                }
            }
            // remove all childrens with zero attribute (for unoptimized situations)
            foreach (string childIdent in childsToRemoveIndexes) {
                treemap.RemoveNode(childIdent);
            }
            childsToRemoveIndexes.Clear ();

            node.NodeValue = childrenWeightSum;
            return node.NodeValue;
        }
    }
}
