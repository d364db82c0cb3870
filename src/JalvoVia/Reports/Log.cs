/*
 * Provides a typed class for the embedded Log.rpt template and a component through which a host
 * can obtain and cache it. Unlike the grouped reports, the Log layout is reached as five plain
 * sections at indexes 0 to 4, with no group header or footer. It has the same two parameters,
 * StartTime first and EndTime second. CachedLog returns fixed cache settings and builds a new Log
 * on each CreateReport call.
 */
namespace JalvoVia.Reports {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    
    
    /// <summary>
    /// Every property reads the report definition by index. The template must keep exactly this
    /// order of five sections and two parameters for the names to stay accurate.
    /// </summary>
    public class Log : ReportClass {
        
        public Log() {
        }
        
        public override string ResourceName {
            get {
                // File name of the template. Any assigned value is thrown away.
                return "Log.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // Qualified name of the embedded Log.rpt resource. It has to change if the file is
                // renamed or moved.
                return "JalvoVia.Reports.Log.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        /// <summary>
        /// Hidden from designers and their serialization. Returns index 0.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section1 {
            get {
                return ((Section)(this.ReportDefinition.Sections[0]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2 {
            get {
                return ((Section)(this.ReportDefinition.Sections[1]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3 {
            get {
                // With no group sections in this layout, Section3 is at index 2 rather than 3.
                // Names and indexes differ by one from Section3 onward.
                return ((Section)(this.ReportDefinition.Sections[2]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section4 {
            get {
                return ((Section)(this.ReportDefinition.Sections[3]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5 {
            get {
                // Index 4, the fifth and last section reached here.
                return ((Section)(this.ReportDefinition.Sections[4]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_StartTime {
            get {
                // Start parameter at index 0, end parameter at index 1, matched by position only.
                return this.DataDefinition.ParameterFields[0];
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_EndTime {
            get {
                return this.DataDefinition.ParameterFields[1];
            }
        }
    }

    /// <summary>
    /// Toolbox icon is report.bmp from the ExportOptions assembly.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedLog : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport {
    
        public CachedLog() {}
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                return true;
            }
            set {
                // do nothing
            }
        }
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo {
            get {
                // Database logon information is never shared between cached Log instances.
                return false;
            }
            set {
                // do nothing
            }
        }
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut {
            get {
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
                // do nothing
            }
        }
    
        public virtual ReportDocument CreateReport() {
            // Creates a separate Log for each call and gives it this component's Site.
            Log rpt = new Log();
            rpt.Site = this.Site;
            return rpt;
        }
    
        public virtual string GetCustomizedCacheKey(RequestContext request) {
            // No custom key is returned for any request.
            string key = null;
            return key;
        }
    }
}
