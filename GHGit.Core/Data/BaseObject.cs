/*
 * Holds the identity, layout and text fields shared by components and parameters, plus a sorted
 * bag of extra key/value data, and defines value equality over all of them. Several fields are
 * marked VisitorIgnore, yet Equals still compares every one of them.
 */
using GHGit.Core.Diff.Attributes;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GHGit.Core.Data
{
    public class BaseObject
    {
        [VisitorIgnore]
        public Guid Id { get; set; }

        [VisitorIgnore]
        public string Name { get; set; }

        public string NickName { get; set; }

        public string Description { get; set; }

        public RectangleF Bounds { get; set; }

        public PointF Pivot { get; set; }

        [VisitorIgnore]
        public Guid? LibraryId { get; set; }

        [VisitorIgnore]
        public int FileIndex { get; set; } = -1;

        /// <summary>
        /// Contains additional data that is needed (e.g by third-party plugins).
        /// </summary>
        public SortedDictionary<string, object> Data = new SortedDictionary<string, object>();

        /// <summary>
        /// Performs deep-comparison of two BaseObject instances.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        public override bool Equals(object obj)
        {
            if (!(obj is BaseObject Comp)) { return false; }

            // The first mismatching field short-circuits to false. Strings use value comparison,
            // Bounds and Pivot use their struct operators, and Data is handed to
            // ObjectComparer.AreEqual instead of being compared by reference. The out value from
            // that call is discarded.
            if (Comp.Id != this.Id ||
                Comp.Name != this.Name ||
                Comp.NickName != this.NickName ||
                Comp.Description != this.Description ||
                Comp.Bounds != this.Bounds ||
                Comp.Pivot != this.Pivot ||
                Comp.LibraryId != this.LibraryId ||
                Comp.FileIndex != this.FileIndex ||
                !Diff.ObjectComparer.AreEqual(this.Data, Comp.Data, out _))
            {
                return false;
            }

            return true;
        }
    }
}
