/*
 * Describes a plot's reference grid through registered children: vertical and horizontal band
 * lists, and for each direction a major and a minor line style. Typed read-only properties fetch
 * these back by key.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;

namespace Cylarel.Chart.CF.Layout
{
    public class ReferenceGrid : BaseLayoutComponent
    {
        /// <summary>
        /// All six children are created here, and no property has a setter. Callers change the grid
        /// through the returned BandList and LineStyle objects.
        /// </summary>
        public ReferenceGrid(BaseLayoutComponent parent) : 
            base(parent)
        {
            this.RegisterChild(ResourceStrings.ga, new BandList(this, ResourceStrings.gb));
            this.RegisterChild(ResourceStrings.gc, new LineStyle(this, ResourceStrings.gd));
            this.RegisterChild(ResourceStrings.ge, new LineStyle(this, ResourceStrings.gf));
            this.RegisterChild(ResourceStrings.gg, new BandList(this, ResourceStrings.gh));
            this.RegisterChild(ResourceStrings.gi, new LineStyle(this, ResourceStrings.gj));
            this.RegisterChild(ResourceStrings.gk, new LineStyle(this, ResourceStrings.gl));
        }

        // Properties
        internal override string XmlElementName
        {
            get { return ResourceStrings.gm; }
        }
        public BandList VerticalBands
        {
            get { return (BandList)GetChild(ResourceStrings.gn); }
        }
        public LineStyle VerticalMajor
        {
            get { return (LineStyle)GetChild(ResourceStrings.go); }
        }
        public LineStyle VerticalMinor
        {
            get { return (LineStyle)GetChild(ResourceStrings.gp); }
        }
        public BandList HorizontalBands
        {
            get { return (BandList)GetChild(ResourceStrings.gq); }
        }
        public LineStyle HorizontalMajor
        {
            get { return (LineStyle)GetChild(ResourceStrings.gr); }
        }
        public LineStyle HorizontalMinor
        {
            get { return (LineStyle)GetChild(ResourceStrings.gs); }
        }
    }
}
