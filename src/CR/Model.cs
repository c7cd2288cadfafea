/*
 * Holds points grouped into contours by a set number and triangulates the region enclosed by
 * contour 0. Build first counts crossing contour edges with NbCrissCross. BuildSegmentList then
 * keeps point pairs whose segment stays inside contour 0 without crossing its edges, and settles
 * crossings between candidates greedily from shortest to longest. BuildTriangleList then finds
 * triples of kept segments that close a triangle holding no other point. The routines assume each
 * set's points form one contiguous run in listPnt, in boundary order, with contour 0 occupying the
 * first NbPointsInContour entries. Methods that add or remove points update NbPointsInContour when
 * the point is in set 0.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

#endregion

namespace CR {
    /// <summary>
    /// A Model is filled through CreatePoint and the other editors, then Build is called; listSeg
    /// and listTri hold results that refer to point indices, so they only match listPnt until the
    /// points are edited again.
    /// </summary>
    public class Model {
        //------------------------------------------------------------------
        // Model made of contour points, the segments that join them inside
        // the first contour, and the triangles built from those segments.
        //------------------------------------------------------------------
        // Class structures

        public struct Pxyz {
            public double x;
            public double y;
            public double z;
            /// <summary>
            /// Contour number of the point; set 0 is the boundary whose inside is triangulated,
            /// while points of other sets also become vertices when they lie inside it.
            /// </summary>
            public int    iSet;

            public Pxyz(double _x, double _y, double _z, int _s) {
                x = _x;
                y = _y;
                z = _z;
                iSet = _s;
            }

            public override string ToString() {
                string sFormat = "{0,5:#000.0} {1,5:#000.0} {2,5:#000.0} ({3,5:#000.0)}";
                return string.Format(sFormat, x, y, z, iSet);
            }
        }

        /// <summary>
        /// Decision state of a candidate segment in BuildSegmentList: UNDECIDED until it is either
        /// kept or found to cross a kept segment.
        /// </summary>
        public enum e_status {
           UNDECIDED, KEEP, DISPOSE
        }

        /// <summary>
        /// Candidate edge between listPnt indices iM and iN; BuildSegmentList creates it with iM
        /// &lt; iN and stores the squared length, which is enough for ordering.
        /// </summary>
        public struct Seg {
            public int iM;
            public int iN;
            public double length;
            public e_status status;

            public Seg(int _iM, int _iN) {
                iM = _iM;
                iN = _iN;
                length = 0;
                status = e_status.UNDECIDED;
            }

            public override string ToString() {
                string s = iM.ToString() + " - " + iN.ToString();
                return s;
            }
        }

        /// <summary>
        /// Triangle as three listPnt indices; BuildTriangleList orders them so the z component of
        /// (B-A)×(C-A) is zero or negative.
        /// </summary>
        public struct Tri {
            public int iA;
            public int iB;
            public int iC;

           public Tri(int _iA, int _iB, int _iC) {
                iA = _iA;
                iB = _iB;
                iC = _iC;
            }

            public override string ToString() {
                string s = iA.ToString() + " - " + iB.ToString() + " - " + iC.ToString();
                return s;
            }
        }

        /// <summary>
        /// Points of every contour, each contour as one contiguous run in boundary order; segments
        /// and triangles refer to points by their index here, so inserting or deleting points
        /// shifts what those indices mean.
        /// </summary>
        public List<Pxyz> listPnt;
        public List<Seg> listSeg;
        public List<Tri> listTri;
        /// <summary>
        /// Number of points with iSet 0; the geometry routines read indices 0 to
        /// NbPointsInContour-1 as the closed contour 0, which matches the set only while those
        /// points come first.
        /// </summary>
        int NbPointsInContour;
        /// <summary>
        /// Static counter, shared by all models, of segment pairs decided by a tolerance in
        /// SegmentsIntersect; Init does not reset it.
        /// </summary>
        static int NbToleranceCases;

        /// <summary>
        /// Rounds half away from zero: the cast truncates toward zero, so 2.5 becomes (int)3.0 = 3
        /// and -2.5 becomes (int)-3.0 = -3.
        /// </summary>
        public int BestInt(double d) {
            if (d >= 0) {
                return (int)(d + 0.5);
            } else {
                return (int)(d - 0.5);
            }
        }
        
        public Model() {
            listPnt = new List<Pxyz>();
            listSeg = new List<Seg>();
            listTri = new List<Tri>();
        }

        /// <summary>
        /// Empties all lists and the contour-0 count so a new model can be entered; the static
        /// tolerance counter keeps its value.
        /// </summary>
        public void Init() {
            listPnt.Clear();
            listSeg.Clear();
            listTri.Clear();
            NbPointsInContour = 0;
        }

        /// <summary>
        /// Appends the point and returns the new count, which is the new point's index plus one; a
        /// set-0 point only falls in the contour-0 range if every earlier point is in set 0 too.
        /// </summary>
        public int CreatePoint(double x, double y, double z, int iSet) {
            Pxyz p;
            p.x = x;
            p.y = y;
            p.z = z;
            p.iSet = iSet;
            listPnt.Add(p);
            if (iSet == 0) {
                NbPointsInContour++;
            }
            return listPnt.Count;
        }

        /// <summary>
        /// Out-of-range indices are ignored; either way the current point count is returned.
        /// </summary>
        public int DeletePoint(int iPnt) {
            if (iPnt >= 0  &&  iPnt < listPnt.Count) {
                if (listPnt[iPnt].iSet == 0) {
                    NbPointsInContour--;
                }
                listPnt.RemoveAt(iPnt);
            }
            return listPnt.Count;
        }

        /// <summary>
        /// The List indexer returns a copy of the struct, so the whole Pxyz is replaced; the point
        /// keeps its contour number.
        /// </summary>
        public int ModifyPoint(double x, double y, double z, int iPnt) {
            if (iPnt >= 0 && iPnt < listPnt.Count) {
                listPnt[iPnt] = new Pxyz(x, y, z, listPnt[iPnt].iSet);
            }
            return listPnt.Count;
        }

        /// <summary>
        /// The new point goes after iPnt and takes its contour; a contour-0 point also counts in
        /// NbPointsInContour.
        /// </summary>
        public int InsertPoint(double x, double y, double z, int iPnt) {
            // An out-of-range iPnt inserts nothing.
            if (iPnt >= 0 && iPnt < listPnt.Count) {
                Pxyz p = new Pxyz(x, y, z, listPnt[iPnt].iSet); 
                listPnt.Insert(iPnt+1, p);
                if (p.iSet == 0) {
                    NbPointsInContour++;
                }
            }
            return listPnt.Count;
        }

        /// <summary>
        /// Returns the point after iA along its closed contour: iA+1 if that is in the same set,
        /// otherwise the first index of iA's set, which closes the loop. With set 2 at indices
        /// 4..6, NextDotInSet(6) returns 4.
        /// </summary>
        public int NextDotInSet(int iA) {
            int iRet = -1;
            int iSet = listPnt[iA].iSet;

            if (iA < listPnt.Count-1  &&  listPnt[iA+1].iSet == iSet) {
                iRet = iA+1;
            }

            if (iRet == -1) {
                iRet = 0;
                while (iRet < listPnt.Count    &&  listPnt[iRet].iSet != iSet) {
                    iRet++;
                }
                return iRet;
            }

            return iRet;
        }

        /// <summary>
        /// Counts pairs of contour edges that cross, each point's edge running to NextDotInSet.
        /// Edges sharing an endpoint never count, since SegmentsIntersect rejects common points.
        /// The first crossing pair found fills the out parameters, which stay -1 when there is
        /// none. The cost is quadratic in the point count.
        /// </summary>
        public int NbCrissCross(out int iAcc, out int iBcc, out int iCcc, out int iDcc) {
            int iRet = 0;
            iAcc = iBcc = iCcc = iDcc = -1;
            int iA, iB, iC, iD;
            for (iA = 0; iA < listPnt.Count-1; iA++) {
                iB = NextDotInSet(iA);
                for (iC = iA+1; iC < listPnt.Count; iC++) {
                    iD = NextDotInSet(iC);
                    if (SegmentsIntersect(listPnt[iA], listPnt[iB], listPnt[iC], listPnt[iD])) {
                        iRet++;
                        if (iAcc == -1) {
                            iAcc = iA;
                            iBcc = iB;
                            iCcc = iC;
                            iDcc = iD;
                        }
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// Writes the CSV, then rebuilds segments and triangles even when edges cross; the return
        /// value only reports whether no crossing was found.
        /// </summary>
        public bool Build() {            
            PrintCSV();

            int iAcc, iBcc, iCcc, iDcc;
            int NbCC = NbCrissCross(out iAcc, out iBcc, out iCcc, out iDcc);
            BuildSegmentList();
            BuildTriangleList();

            if (NbCC > 0) {
                 return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// True only for an edge of contour 0: consecutive indices with iN = iM+1, or the closing
        /// edge given as iM = last contour-0 index and iN = 0.
        /// </summary>
        private bool SegmentBelongsInContour(Seg seg) {
            bool bRet = false;
            int iM = seg.iM;
            int iN = seg.iN;

            if(iM >= NbPointsInContour || iN >= NbPointsInContour) {
                return false;
            }

            if (iN > iM) {
                bRet = iN == iM+1;
            } else {
                bRet = iN == 0  &&  iM == NbPointsInContour-1;
            }
            return bRet;
        }

        /// <summary>
        /// Order-independent test that a segment is an edge of some contour: both ends share a set
        /// and are adjacent in the list, or are the first and last points of that set's run. With a
        /// set at 5..9, (9,5) becomes (5,9); points 4 and 10 are in other sets or outside the list,
        /// so it is the closing edge.
        /// </summary>
        private bool SegmentBelongsInAnyContour(Seg seg) {
            bool bRet = false;
            int iM, iN;
            if (seg.iM < seg.iN) {
                iM = seg.iM;     iN = seg.iN;
            } else {
                iM = seg.iN;     iN = seg.iM;
            }

            int iSet0 = listPnt[iM].iSet;
            int iSet1 = listPnt[iN].iSet;
            if (iSet0 == iSet1) {
                if (iN == iM + 1) {
                    bRet = true;
                } else {
                    bool bCond0 = (iM == 0);
                    if (!bCond0) {
                        bCond0 = (listPnt[iM - 1].iSet != iSet0);
                    }

                    bool bCond1 = (iN == (listPnt.Count - 1));
                    if (!bCond1) {
                        bCond1 = (listPnt[iN + 1].iSet != iSet1);
                    }

                    if (bCond0 && bCond1) {
                        bRet = true;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// True as soon as AB crosses any edge of contour 0, including the closing edge from the
        /// last contour-0 point back to index 0; meeting at a shared endpoint does not count.
        /// </summary>
        private bool SegmentIntersectContour(int iA, int iB) {
            int NbIntersections = 0;

            Pxyz A = listPnt[iA];
            Pxyz B = listPnt[iB];
            Pxyz C, D;
            int iC;

            for (iC = 0; iC < NbPointsInContour; iC++) {
                C = listPnt[iC];

                if (iC < NbPointsInContour - 1) {
                    D = listPnt[iC + 1];
                } else {
                    D = listPnt[0];
                }

                if (SegmentsIntersect(A, B, C, D)) {
                    NbIntersections ++;
                    break;
                }
            }
            return NbIntersections > 0;
        }

        /// <summary>
        /// Ray-parity test from the segment midpoint P to the contour's average point Q: an odd
        /// number of contour edges crossed means P and Q lie on opposite sides of the boundary,
        /// and Q itself may lie outside a concave contour.
        /// </summary>
        private bool  SegmentLiesOutsideOfContour(int iA, int iB) {
            int iCount = 0;
            Pxyz A, B, C, D, P, Q;

            // Sorting the two indices lets the contour-edge checks accept either order; these
            // checks use contour-0 numbering even for points of other sets.
            int iMax = (iA > iB)?iA:iB;
            int iMin = (iA < iB)?iA:iB;
            // nothing to do if segment is in contour
            if (iMax == iMin + 1) {
                return false;
            }
            if (iMax == NbPointsInContour-1  &&  iMin == 0) {
                return false;
            }

            A = listPnt[iA];   B = listPnt[iB];
            // 1--- create a point mid-way between A and B
            P.x = (A.x + B.x)/2;
            P.y = (A.y+ B.y)/2;
            P.z = 0;   P.iSet = -1;
            // 2--- create a point in the middle of the contour
            Q.x = Q.y = Q.z = 0;
            int id;
            // Q is the plain average of the contour-0 vertices; with NbPointsInContour at zero the
            // division yields NaN.
            for (id = 0; id < NbPointsInContour; id++) {
                Q.x = Q.x + listPnt[id].x;
                Q.y = Q.y + listPnt[id].y;
            }
            Q.x = Q.x/NbPointsInContour;
            Q.y = Q.y/NbPointsInContour;

            Q.z = 0;   Q.iSet = -1;

            // 3 for each line in the contour, perform check; a horizontal ray from Q also tells
            // whether Q itself is inside
            bool bQInside = false;
            int id0;
            for (id0 = 0; id0 < NbPointsInContour; id0++) {
                C = listPnt[id0];
                if (id0 < NbPointsInContour - 1) {
                    D = listPnt[id0 + 1];
                } else {
                    D = listPnt[0];
                }
                if (SegmentsIntersect(P, Q, C, D)) {
                    iCount++;
                }
                // Crossing-number test for Q: the edge straddles Q's horizontal line and meets it
                // to the right of Q. The division is only reached when the straddle test passed,
                // so D.y never equals C.y there.
                if ((C.y > Q.y) != (D.y > Q.y)  &&  Q.x < C.x + (D.x - C.x)*(Q.y - C.y)/(D.y - C.y)) {
                    bQInside = !bQInside;
                }
            }

            // P is outside when Q is inside and PQ crosses an odd number of edges, or when Q is
            // outside and the count is even, meaning P is on Q's side.
            return (iCount%2 == 1) == bQInside;
        }

        /// <summary>
        /// Proper-crossing test for AB and CD in the x-y plane, ignoring z. Segments sharing an
        /// exact endpoint are never reported, nor are nearly parallel ones, which also covers
        /// collinear overlap.
        /// </summary>
        private bool SegmentsIntersect(Pxyz  A, Pxyz  B, Pxyz  C, Pxyz  D) {
// Segment AB
            double diffAx = B.x-A.x;
            double diffAy = B.y-A.y;
// Segment CD
            double diffCx = D.x-C.x;
            double diffCy = D.y-C.y;
// Segment AD
            double diffADx = D.x-A.x;
            double diffADy = D.y-A.y;

            // Common points
            if(A.x==C.x && A.y==C.y)
                return false;

            if(A.x==D.x && A.y==D.y)
                return false;

            if(B.x==C.x && B.y==C.y)
                return false;

            if(B.x==D.x && B.y==D.y)
                return false;

            // Parallel AB and CD
            double lenA = diffAx*diffAx + diffAy*diffAy;
            double lenB = diffCx*diffCx + diffCy*diffCy;
            double denominator= diffCx*diffAy-diffCy*diffAx;
            if(denominator*denominator <= (lenA+lenB)/100000.0)
            {
                NbToleranceCases++;
                return false;
            }

            // Solving A + t(B-A) = C + s(D-C) gives t running from 0 at A to 1 at B, while u
            // equals 1-s and runs from 0 at D to 1 at C; the range checks treat both ends alike.
            // Example: A(0,0), B(2,0), C(1,-1), D(1,1) give denominator -4, t = 2/4 = 0.5 and u =
            // -2/-4 = 0.5, a crossing.
            double t=(1.0*diffADx*diffCy-diffADy*diffCx)/(-denominator);
            double u=(1.0*diffADx*diffAy-diffADy*diffAx)/(denominator);

            // Be somewhat tolerant near the ends of the segments.
            const double dTol = 1.0e-3;

            bool bTinTol = (t > -dTol) && (t < dTol);  
            bool bTinTolUn = (t > 1.0-dTol)  &&  (t < 1.0 + dTol);
            bool bUinTol = (u > -dTol) && (u < dTol);  
            bool bUinTolUn = (u > 1.0 -dTol) && (u < 1.0 + dTol);

            bool Tok = t >= dTol  &&  t <= (1.0 - dTol);
            bool Uok = u >= dTol  &&  u <= (1.0 - dTol);

            // An end of AB within dTol of CD's interior counts as a crossing, so T-junctions and
            // near-touches are caught; the next block does the same for the ends of CD.
            if (bTinTol  ||  bTinTolUn) {
                if (Uok) {
                    NbToleranceCases++;
                    return true;
                }
            }

            if (bUinTol  ||  bUinTolUn) {
                if (Tok) {
                    NbToleranceCases++;
                    return true;
                }
            }

            // Common part ?
            if (t <= 0  ||  t >= 1)
            return false;

            // Outside the tolerance bands, both t and u must lie strictly between 0 and 1 for a
            // proper crossing.
            if(u <= 0  ||  u >= 1)
            return false;
            return true;
        }  // SegmentsIntersect

        /// <summary>
        /// Looks up both segments' endpoints in listPnt by index and applies the point version.
        /// </summary>
        private bool  SegmentsIntersect(Seg seg0,  Seg seg1) {
           Pxyz A = listPnt[seg0.iM];
           Pxyz B = listPnt[seg0.iN];
           Pxyz C = listPnt[seg1.iM];
           Pxyz D = listPnt[seg1.iN];

           return SegmentsIntersect(A, B, C, D);
        }        

        /// <summary>
        /// Collects every point pair, of any set, whose segment is not outside contour 0 and
        /// crosses none of its edges; edges of any contour start as KEEP and the rest as UNDECIDED.
        /// NbUndecidedSegments drops by one each time an UNDECIDED segment changes status, so it
        /// equals the number still undecided and tells the greedy loop when to stop.
        /// </summary>
        private void BuildSegmentList() {
            listSeg.Clear();
            double sqrLength;
            double len = 0;
            int           iSegShort = 0;
            Seg  segShort = new Seg();

            Seg      seg;
            double   x0, y0, x1, y1;

            int      NbUndecidedSegments = 0;

            int iA, iB;
            // Pairs run with iA < iB, so each unordered pair is tried once and every Seg has iM <
            // iN.
            for (iA = 0; iA < listPnt.Count-1; iA++) {
                for (iB = iA+1; iB < listPnt.Count; iB++) {
                    // make sure the segment lies inside the contour
                    if (SegmentLiesOutsideOfContour(iA, iB)) {
                        continue;
                    }
                    // and that it does not cross the contour
                    if (SegmentIntersectContour(iA, iB)) {
                        continue;
                    }

                    x0 = listPnt[iA].x;
                    y0 = listPnt[iA].y;
                    x1 = listPnt[iB].x;
                    y1 = listPnt[iB].y;

                    // Squared length ranks segments the same way as length without a square root.
                    sqrLength = (x1 - x0)*(x1 - x0)  +  (y1 - y0)*(y1 - y0);

                    seg.iM = iA;
                    seg.iN = iB;
                    seg.length = sqrLength;
                    seg.status = e_status.UNDECIDED;

                    if (SegmentBelongsInAnyContour(seg)) {
                        seg.status = e_status.KEEP;
                    } else {
                        seg.status = e_status.UNDECIDED;
                        NbUndecidedSegments++;
                    }
                    listSeg.Add(seg);
                }  // iB
            }  // iA

            // All of the sections that are at this point labeled KEEP have been selected to be a perimeter line.
            // then all sections that cross them will certainly be eliminated at this point in time.
            int i0, i1;
            // Contour edges are fixed first, so any candidate crossing one is discarded before the
            // greedy pass; KEEP segments are not tested against each other.
            for (i0 = 0; i0 < listSeg.Count; i0++) {
                seg = listSeg[i0];
                if (seg.status == e_status.KEEP) {
                    for (i1 = 0; i1 < listSeg.Count; i1++) {
                        Seg seg1 = listSeg[i1];
                        if (seg1.status != e_status.UNDECIDED) {
                            continue;
                        }
                        if (SegmentsIntersect(seg, seg1)) {
                            seg1.status = e_status.DISPOSE;
                            listSeg[i1] = seg1;
                            NbUndecidedSegments--;
                        }
                    }  // i1
                }
            }  // i0

            // Greedy pass: each round keeps the shortest undecided segment, ties going to the
            // lowest index, and disposes of every undecided segment it crosses, so segments kept
            // here never cross each other and each round decides at least one segment.
            while (NbUndecidedSegments > 0) {
                iSegShort = -1;
                len = 0;

                for (i0 = 0; i0 < listSeg.Count; i0++) {
                    seg = listSeg[i0];
                    if (seg.status != e_status.UNDECIDED) {
                        continue;
                    }

                    if (iSegShort == -1  ||   seg.length < len) {
                        iSegShort = i0;
                        len = seg.length;
                        segShort = listSeg[i0];
                    }
                }

                if (iSegShort == -1) {            // ?? Shouldn't happen ??
                    MessageBox.Show("Could not find a short segment !!!!");
                }

                // Among the remaining segment that have UNDECIDED status, I riffle through them, from
                // shortest to longest, and then I eliminate all segment that cross them.
                for (i1 = 0; i1 < listSeg.Count; i1++) {
                    Seg seg1 = listSeg[i1];
                    if (i1 == iSegShort  ||  listSeg[i1].status != e_status.UNDECIDED) {
                        continue;
                    }

                    if (SegmentsIntersect(segShort, seg1)) {
                        seg1.status = e_status.DISPOSE;
                        listSeg[i1] = seg1;
                        NbUndecidedSegments--;
                    }
                }

                // A keeper now, is segShort, the one that was not removed, and of shortest length
                // of all of the segment that were still undecided.
                segShort.status = e_status.KEEP;
                // segShort is the copy taken when it was chosen; it is still undecided because
                // this round only disposed of other segments.
                listSeg[iSegShort] = segShort;
                NbUndecidedSegments--;
            }  // while

            // Now dispose of all of the segment of type e_status.DISPOSE
            for (i1 = listSeg.Count - 1; i1 >= 0; i1--) {
                Seg seg1 = listSeg[i1];
                if (seg1.status == e_status.DISPOSE) {
                    listSeg.RemoveAt(i1);
                }
            }
        }  // BuildSegmentList

        /// <summary>
        /// Tries every triple of kept segments, cubic in the segment count. Three distinct segments
        /// whose six endpoints each appear exactly twice close a triangle, e.g. (1,2), (1,4),
        /// (2,4).
        /// </summary>
        private void BuildTriangleList() {
            listTri.Clear();
            Tri tri;

            for (int i0 = 0; i0 < listSeg.Count-2; i0++) {
                for (int i1 = i0+1; i1 < listSeg.Count-1; i1++) {
                    for (int i2 = i1+1; i2 < listSeg.Count; i2++) {
                        int[] iIndex = new int[6];
                        int[] iCount = new int[6];

                        // triangle candidate  (i0,  i1,  i2)
                        iIndex[0] = listSeg[i0].iM;      iIndex[1] = listSeg[i0].iN;
                        iIndex[2] = listSeg[i1].iM;      iIndex[3] = listSeg[i1].iN;
                        iIndex[4] = listSeg[i2].iM;      iIndex[5] = listSeg[i2].iN;

                        // 1) We need 6 points which appear exactly twice
                        bool bEachTwice = true;
                        int i, j;
                        for (i = 0; i < 6; i++) {
                            iCount[i] = 0;
                            for (j = 0; j < 6; j++) {
                                if (iIndex[i] == iIndex[j]) {
                                    iCount[i]++;
                                }
                            }
                            if (iCount[i] != 2) {
                                bEachTwice = false;
                                break;
                            }
                        }

                        if (!bEachTwice) {
                            continue;
                        }

                        // complete triangle description
                        tri.iA = iIndex[0];   tri.iB = iIndex[1];
                        tri.iC = 0;

                        // The first segment gives A and B; C is the first endpoint of the other
                        // two segments that is neither A nor B, so (1,2), (1,4), (2,4) gives C =
                        // 4.
                        if (iIndex[2] != iIndex[0]  &&  iIndex[2] != iIndex[1]) {
                            tri.iC = iIndex[2];
                        } else if (iIndex[3] != iIndex[0]  &&  iIndex[3] != iIndex[1]) {
                            tri.iC = iIndex[3];
                        } else if (iIndex[4] != iIndex[0]  &&  iIndex[4] != iIndex[1]) {
                            tri.iC = iIndex[4];
                        } else if (iIndex[5] != iIndex[0]  &&  iIndex[5] != iIndex[1]) {
                            tri.iC = iIndex[5];
                        } else {
                            MessageBox.Show("Cannot build triangle");
                        }

                        // Also add a check that no other point lies within this triangle
                        bool bTriangleOK = true;

                        // A triangle is rejected if any other point lies inside or on its
                        // boundary, since PointSitsWithinTriangle counts edges as inside; the loop
                        // stops at the first such point.
                        for (int iPt = 0; bTriangleOK  &&  iPt < listPnt.Count; iPt++) {
                            if (iPt == tri.iA  ||  iPt == tri.iB  ||  iPt == tri.iC) {
                                continue;
                            }
                             bTriangleOK = !PointSitsWithinTriangle(listPnt[iPt], listPnt[tri.iA], listPnt[tri.iB], listPnt[tri.iC]);
                        }

                        // Z direction check for the orientation.
                        double xA, yA, xB, yB, xC, yC;
                        xA = listPnt[tri.iA].x;   yA = listPnt[tri.iA].y;
                        xB = listPnt[tri.iB].x;   yB = listPnt[tri.iB].y;
                        xC = listPnt[tri.iC].x;   yC = listPnt[tri.iC].y;

                        double Ux, Uy, Vx, Vy;
                        // Example: A(0,0), B(1,0), C(0,1) give U=(1,0), V=(0,1) and a z component
                        // of 1, so B and C are swapped; each stored triangle ends with a z
                        // component of zero or less.
                        Ux = xB - xA;  Uy = yB - yA;
                        Vx = xC - xA;  Vy = yC - yA;

                        // use cross product to determine the orientation of this plain.
                        double dNzComp = Ux * Vy  -  Uy* Vx;

                        // A positive Z component swaps B and C.
                        if (dNzComp > 0) {
                            int iTmp = tri.iB;  tri.iB = tri.iC;   tri.iC = iTmp;
                        }

                        if (bTriangleOK) {
                            listTri.Add(tri);
                        }
                    }  //i2
                }     //i1
            }       //i0
        }

        // Barycentric coordinates.  A, B and C are the apices of the triangle and P is the point.
        // This function retunrs true if the point P lies within the triangle.
        private bool PointSitsWithinTriangle(Pxyz P, Pxyz A, Pxyz B, Pxyz C) {
            double v0x, v0y, v1x, v1y, v2x, v2y;

            v0x = B.x - A.x;       v0y = B.y - A.y;
            v1x = C.x - A.x;       v1y = C.y - A.y;
            v2x = P.x - A.x;       v2y = P.y - A.y;

            // dDet is the cross product of B-A and C-A; zero means A, B and C are collinear, and
            // such a triangle is taken to contain nothing.
            double dDet = v1x*v0y - v1y*v0x;
            if(dDet == 0) {
                return false;
            }

            // P-A = v(B-A) + u(C-A), each weight found by Cramer's rule. For A(0,0), B(4,0),
            // C(0,4), P(1,1): dDet = -16, u = -4/-16 = 0.25, v = 4/16 = 0.25, and u+v = 0.5, so P
            // is inside.
            double  u = (v2x * v0y - v2y*v0x)/(v1x*v0y - v1y*v0x);
            double  v = (v2x * v1y - v2y*v1x)/(v0x*v1y - v0y*v1x);

            // Bounds are inclusive, so points on an edge or at a vertex count as inside.
            bool u0 = (u >= 0)  &&  (u <= 1);
            bool v0 = (v >= 0)  &&  (v <= 1);
            bool w0 = ((u + v) >= 0)  &&  ((u + v) <= 1);

            bool bPerfect = u0 && v0 && w0;
            if (bPerfect) {
                return true;       // Cool
            } else {
                return false;       // Not even close
            }
        }

        /// <summary>
        /// Parity test for the triangle's centroid against contour iSet, using a segment from the
        /// centroid to the fixed point (-1,-1), which is taken to lie outside the contour; an odd
        /// number of crossed edges means the centroid is inside.
        /// </summary>
        public bool  TriangleSitsWithinContour(Pxyz A, Pxyz B, Pxyz C, int iSet) {
            Pxyz Point;                  // The centroid of the triangle
            Point.x = (A.x + B.x + C.x)/3;
            Point.y = (A.y + B.y + C.y)/3;
            Point.z = 0;    Point.iSet = - 1;

            Pxyz PointInf;
            PointInf.x = -1;    PointInf.y = -1;   PointInf.z = 0;    PointInf.iSet = -1;

            int iPtB = -1;  
            int iPtE = -1;

            // Isolate all of the points with the particuler iSet order in the list.
            int i0;
            for (i0 = 0; i0 < listPnt.Count; i0++) {
                if (listPnt[i0].iSet == iSet) {
                    if (iPtB == -1) {
                        iPtB = i0;
                    }
                    iPtE = i0;
                }
           }

           // iSegCount is the length of the set's run, equal to its edge count for a closed
           // contour; a missing set leaves both indices at -1 and a count of 1, which also takes
           // this branch.
           int iSegCount = iPtE - iPtB + 1;
           if(iSegCount < 3) {
               MessageBox.Show("Contour with only " + iSegCount + " segments");
               return false;
           }

           // For each segment in this particuler contour, do check how many intersect the imaginary infinity line.
            int NbIntersections = 0;
            int iA;

            for (i0 = 0; i0 < iSegCount; i0++) {
                iA = iPtB + i0;
                // The last point links back to the first, closing the contour.
                int iB = (iA == iPtE)?iPtB:iA + 1;

                if (SegmentsIntersect(PointInf, Point, listPnt[iA], listPnt[iB])) {
                    NbIntersections++;
                }
            }

           bool bRet = (NbIntersections)%2 == 1;
           return bRet;
        }

        /// <summary>
        /// Pushes each point of contour iSet sideways one unit per pass, up to desiredBevel units;
        /// a negative desiredBevel moves the other way. Each move is measured from the original
        /// position, and after every single-point move NbCrissCross checks the whole model; a move
        /// that creates any crossing is undone to that point's last accepted offset. Returns true
        /// only when every point accepted some offset, so a desiredBevel of 0 returns false for a
        /// non-empty contour.
        /// </summary>
        public bool ResizeContour(int iSet, int desiredBevel) {
            int iPtB = -1, iPtE = -1;
            // Isolate all points that are in iSet.
            int i0;
            for (i0 = 0; i0 < listPnt.Count; i0++) {
                if (listPnt[i0].iSet == iSet) {
                    if (iPtB == -1) {
                        iPtB = i0;
                    }
                    iPtE = i0;
                }
            }
            if (iPtB == -1) {
                return false;
            }

            // These will be the original locations, which were not modified
            Pxyz[]   pntE = new Pxyz[iPtE+1];

            // These are the resulting modified
            int[]    sizedBevel = new int[iPtE + 1];

            // This is true only if the move was undecided
            bool[]  bUndecided = new bool[iPtE+1];

            // Initialize both lists
            int i;
            for (i = iPtB; i <= iPtE; i++) {
                pntE[i] = new Pxyz(listPnt[i].x, listPnt[i].y, listPnt[i].z, listPnt[i].iSet);
                sizedBevel[i] = 0;
                bUndecided[i] = false;
            }

            // INitial bevel and increment
            int iBevel = 1;
            int iBevelDelta = 1;
            if (desiredBevel < 0) {
                iBevel = -1;
                iBevelDelta = -1;
            }

            // Passes run up to desiredBevel: with desiredBevel 3, they use bevel 1, 2 and 3.
            while (desiredBevel != 0  &&  iBevel != desiredBevel + iBevelDelta) {
                int iC, iPrev, iNext;

                for (iC = iPtB; iC <= iPtE; iC++) {
                    iPrev = (iC == iPtB)?iPtE:iC-1;
                    iNext = (iC == iPtE)?iPtB:iC+1;

                    // Directions come from the original positions in pntE, so neighbours already
                    // moved in this pass do not change a point's direction.
                    double dUx = pntE[iC].x - pntE[iPrev].x;
                    double dUy = pntE[iC].y - pntE[iPrev].y;
                    double dULong = Math.Sqrt(dUx*dUx + dUy*dUy);
                    dUx = dUx/dULong;    dUy = dUy/dULong;

                    double dVx = pntE[iNext].x - pntE[iC].x;
                    double dVy = pntE[iNext].y - pntE[iC].y;
                    double dVLong = Math.Sqrt(dVx*dVx + dVy*dVy);
                    dVx = dVx/dVLong;    dVy = dVy/dVLong;

                    // The average of the unit incoming and outgoing directions gives the tangent
                    // at the corner; the move uses (dSy, -dSx), that tangent turned a quarter turn
                    // clockwise in an x-right, y-up frame, scaled by iBevel.
                    double dSx = (dUx+dVx)/2;
                    double dSy = (dUy+dVy)/2;
                    double dS  = Math.Sqrt(dSx*dSx + dSy*dSy);
                    dSx = dSx/dS;      dSy = dSy/dS;

                    // Execute the move;
                    ModifyPoint(pntE[iC].x + iBevel * dSy,  pntE[iC].y - iBevel * dSx,  pntE[iC].z,  iC);

                    int iPnt0, iPnt1, iSeg0, iSeg1;
                    // The check covers every contour in the model, so a move is also refused when
                    // it makes this contour cross another one.
                    int iSC = NbCrissCross(out iPnt0, out iPnt1, out iSeg0, out iSeg1);
                    if (iSC == 0) {      // ok bevel = iBevel was successful
                        sizedBevel[iC] = iBevel;
                    } else {             // alas, no successful, put it back in place.
                        // Restores the last accepted offset, which is zero, the original spot, if
                        // no pass has yet succeeded for this point.
                        ModifyPoint(pntE[iC].x + sizedBevel[iC] * dSy,  pntE[iC].y - sizedBevel[iC] * dSx,  pntE[iC].z,  iC);
                        bUndecided[iC] = true;
                    }
                }
                iBevel += iBevelDelta;
            }

            // A zero accepted offset means the point never moved, and any such point makes the
            // result false.
            int iCount = 0;
            for (i0 = iPtB; i0 <= iPtE; i0++) {
                if (sizedBevel[i0] == 0) {
                    iCount++;
                }
            }
            return iCount == 0;
        }

        /// <summary>
        /// Copies are appended in list order with newSet through CreatePoint, so contour-0 counting
        /// applies when newSet is 0.
        /// </summary>
        public void DuplicateContour(int existingSet, int newSet) {
            int i;
            for (i = 0; i < listPnt.Count; i++) {
                if (listPnt[i].iSet == existingSet) {
                    CreatePoint(listPnt[i].x, listPnt[i].y, listPnt[i].z, newSet);
                }
            }
        }

        /// <summary>
        /// Adds howMuch to z of every point in the set; x, y and set are unchanged.
        /// </summary>
        public void PullContour(int existingSet, int howMuch) {
            int i;
            for (i = 0; i < listPnt.Count; i++) {
                if (listPnt[i].iSet == existingSet) {
                    ModifyPoint(listPnt[i].x, listPnt[i].y, listPnt[i].z + howMuch, i);
                }
            }
        }

       /// <summary>
       /// Gives every point of the set the same z, keeping x and y.
       /// </summary>
       public void SetContour(int existingSet, int newZ) {
            int i;
            for (i = 0; i < listPnt.Count; i++) {
                if (listPnt[i].iSet == existingSet) {
                    ModifyPoint(listPnt[i].x, listPnt[i].y, newZ, i);
                }
            }
        }

        /// <summary>
        /// Cuts every corner of the contour: each point is doubled and the two copies move apart
        /// along the two edges at that corner, so one vertex becomes two joined by a short edge.
        /// </summary>
        public void SoftenCorners(int iContour, int howManyPix) {
            // Find the points that belong to this contour
            int iFirst = -1;
            int iLast = -1;
            int i;
            for (i = 0; i < listPnt.Count; i++) {
                if (listPnt[i].iSet == iContour) {
                    if (iFirst == -1) {
                        iFirst = i;
                    }
                    iLast = i;
                }
            }

            // insert twice each point in the process
            int icp;
            Pxyz p;
            // Copies are inserted from the last point backward, so each Insert shifts only points
            // already handled; a run at 5..7 becomes pairs at 5-6, 7-8 and 9-10.
            for (icp = iLast; icp >= iFirst; icp--) {
                p = new Pxyz();
                p.x = listPnt[icp].x;
                p.y = listPnt[icp].y;
                p.z = listPnt[icp].z;
                p.iSet = iContour;
                listPnt.Insert(icp, p);
            }
            // The run doubles, so iInc is the new run length and iLast its new end; contour 0
            // gains one counted point per added copy.
            int iInc = 2*(iLast-iFirst+1);
            if (iContour == 0) {
                NbPointsInContour += iInc/2;
            }
            iLast = iFirst + iInc - 1;

            // Move both copies of each side's ends towards each other,
            // by howManyPix but at most a quarter of the side's length
            double dLen, dInc, dIncX, dIncY;
            int ii, jj;
            // ii is the second copy of one corner and jj the first copy of the next, wrapping to
            // iFirst after the last, so each pass handles one side. A side of length 20 with
            // howManyPix 8 moves each end 5 toward the other, since 8 exceeds 20/4.
            for (ii = iFirst+1; ii <= iLast; ii += 2) {
                jj = ii+1;
                if (jj > iLast) {
                    jj = iFirst;
                }

                dIncX = listPnt[jj].x - listPnt[ii].x;
                dIncY = listPnt[jj].y - listPnt[ii].y;
                dLen = Math.Sqrt(dIncX*dIncX + dIncY*dIncY);
                // Coincident ends have no direction and are left unmoved.
                if (dLen == 0) {
                    continue;
                }
                dInc = howManyPix;
                if (dInc > dLen/4) {
                    dInc = dLen/4;
                }
                dIncX = dIncX*dInc/dLen;
                dIncY = dIncY*dInc/dLen;

                ModifyPoint(listPnt[ii].x + dIncX, listPnt[ii].y + dIncY, listPnt[ii].z, ii);
                ModifyPoint(listPnt[jj].x - dIncX, listPnt[jj].y - dIncY, listPnt[ii].z, jj);
            }
        }

        /// <summary>
        /// Overwrites a CSV at a fixed path with one "x, y, z, set" line per point; any exception,
        /// such as a missing folder, is swallowed, so Build continues either way.
        /// </summary>
        public void  PrintCSV() {
            try {
                FileStream F = new FileStream(@"C://Temp//model.csv", FileMode.Create,FileAccess.Write);
                StreamWriter  SW = new StreamWriter(F);

                for (int i0 = 0; i0 < listPnt.Count; i0++) {
                  SW.WriteLine(listPnt[i0].x + ", " + listPnt[i0].y + ", " + listPnt[i0].z + ", " + listPnt[i0].iSet);
                }

                SW.Close();
                SW.Dispose();
                F.Dispose();
            }
            catch {
            }
        }
    }
}
