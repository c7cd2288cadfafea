/*
 * Exercises the contour model. Points are added in order, Build triangulates them, and the result
 * is judged by summing triangle areas. The tests cover refusing a self-crossing contour, filling
 * only the inside of a concave U, inserting and softening points on contour 0, offsetting a
 * contour by a bevel, and copying a contour to index 1 and lifting it in z.
 */
using System;
using System.Linq;
using CR;
using Xunit;

namespace LORSARA.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Takes x,y pairs and adds one point per pair, passing 0 for the last two arguments.
        /// </summary>
        static Model Contour(params double[] xy)
        {
            Model model = new Model();
            for (int i = 0; i < xy.Length; i += 2)
            {
                model.CreatePoint(xy[i], xy[i + 1], 0, 0);
            }
            return model;
        }

        /// <summary>
        /// Half the absolute cross product of edges AB and AC, summed over all triangles; the
        /// absolute value makes the winding irrelevant. For (0,0),(10,0),(0,10) it gives (10*10 -
        /// 0*0)/2 = 50.
        /// </summary>
        static double Area(Model model)
        {
            return model.listTri.Sum(t => Math.Abs((model.listPnt[t.iB].x - model.listPnt[t.iA].x) * (model.listPnt[t.iC].y - model.listPnt[t.iA].y)
                - (model.listPnt[t.iC].x - model.listPnt[t.iA].x) * (model.listPnt[t.iB].y - model.listPnt[t.iA].y)) / 2);
        }

        [Fact]
        public void BuildTriangulatesInsideTheContourAndRefusesCrossedEdges()
        {
            Model square = Contour(0, 0, 10, 0, 10, 10, 0, 10);
            Assert.True(square.Build());
            Assert.NotEmpty(square.listTri);
            Assert.All(square.listTri, t => Assert.True(square.TriangleSitsWithinContour(square.listPnt[t.iA], square.listPnt[t.iB], square.listPnt[t.iC], 0)));
            Model.Pxyz far = new Model.Pxyz(30, 30, 0, -1);
            // A triangle near (30,30), well outside the 10x10 square, is rejected.
            Assert.False(square.TriangleSitsWithinContour(far, new Model.Pxyz(31, 30, 0, -1), new Model.Pxyz(30, 31, 0, -1), 0));

            // In this order, edge (0,0)-(10,10) crosses edge (10,0)-(0,10), so there is exactly
            // one crossing and Build refuses the contour.
            Model bowTie = Contour(0, 0, 10, 10, 10, 0, 0, 10);
            int a, b, c, d;
            Assert.Equal(1, bowTie.NbCrissCross(out a, out b, out c, out d));
            Assert.False(bowTie.Build());

            // A U whose average point lies in its hollow: the triangles fill the U, not the hollow.
            Model u = Contour(0, 0, 30, 0, 30, 30, 28, 30, 28, 2, 2, 2, 2, 30, 0, 30);
            Assert.True(u.Build());
            // The outer 30x30 = 900, minus the hollow from x 2 to 28 and y 2 to 30 (26 x 28 =
            // 728), leaves 172. Any triangle spanning the hollow would push the sum above that.
            Assert.Equal(172, Area(u), 6);
        }

        [Fact]
        public void PointsInsertedOrSoftenedIntoContourZeroJoinItsBoundary()
        {
            Model square = Contour(0, 0, 10, 0, 10, 10, 0, 10);
            square.InsertPoint(-3, 5, 0, 3);
            Assert.True(square.Build());
            // 115 = the square's 100 plus a triangle 10 tall reaching out to x = -3 (10 * 3 / 2 =
            // 15). The new point has joined the left edge of the boundary.
            Assert.Equal(115, Area(square), 6);

            Model soft = Contour(0, 0, 10, 0, 10, 10, 0, 10);
            soft.SoftenCorners(0, 2);
            Assert.True(soft.Build());
            // Each of the 4 corners loses a 2x2 right triangle of area 2: 100 - 8 = 92.
            Assert.Equal(92, Area(soft), 6);
        }

        [Fact]
        public void ResizeContourMovesEachPointTheWholeBevel()
        {
            foreach (int bevel in new[] { 3, 1 })
            {
                Model square = Contour(0, 0, 10, 0, 10, 10, 0, 10);
                Assert.True(square.ResizeContour(0, bevel));
                Model.Pxyz corner = square.listPnt[0];
                // Corner (0,0) ends at distance bevel from where it was, along the diagonal rather
                // than bevel on each axis. For bevel 3 that distance is 3.
                Assert.Equal(bevel, Math.Sqrt(corner.x * corner.x + corner.y * corner.y), 6);
            }
        }

        [Fact]
        public void ContourCopiesAreLiftedLinkedAndSoftened()
        {
            Model model = Contour(0, 0, 10, 0, 10, 10, 0, 10);
            model.DuplicateContour(0, 1);
            model.PullContour(1, 5);
            // The copy adds points 4 to 7, and only those are lifted to z 5.
            Assert.Equal(new double[] { 0, 0, 0, 0, 5, 5, 5, 5 }, model.listPnt.Select(p => p.z));
            model.SetContour(1, 7);
            Assert.Equal(7, model.listPnt[7].z);
            // From the copy's last point, index 7, the next point wraps to its first, index 4.
            Assert.Equal(4, model.NextDotInSet(7));
            Assert.Equal(1, model.NextDotInSet(0));

            model.SoftenCorners(0, 2);
            // Softening splits contour 0's 4 corners into 8 points; with the copy's 4 that makes
            // 12.
            Assert.Equal(12, model.listPnt.Count);
            // Corner (0,0) becomes (0,2) and (2,0), 2 along each edge, followed by (8,0) from the
            // next corner.
            Assert.Equal(new[] { 0.0, 2.0, 2.0, 0.0, 8.0, 0.0 }, model.listPnt.Take(3).SelectMany(p => new[] { p.x, p.y }));
        }
    }
}
