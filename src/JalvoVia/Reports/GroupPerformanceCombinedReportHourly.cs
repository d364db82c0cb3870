/*
 * Exposes the embedded GroupPerformanceCombinedReportHourly.rpt template as a typed report class,
 * plus a companion component for cached hosting. The report class pins its resource names and maps
 * seven sections and two parameters to fixed indexes in the report definition. The cached
 * component returns constant cache settings and, on each CreateReport call, creates a new report
 * that shares its own Site. Setters throughout are no-ops, so none of these values can be changed
 * at run time.
 */
namespace JalvoVia.Reports {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    
    
    /// <summary>
    /// All section and parameter properties depend on positional indexes. If the template's
    /// sections or parameters are reordered, these names no longer match what they return, although
    /// nothing fails to compile.
    /// </summary>
    public class GroupPerformanceCombinedReportHourly : ReportClass {
        
        public GroupPerformanceCombinedReportHourly() {
        }
        
        public override string ResourceName {
            get {
                // Template file name without namespace. The setter ignores its value.
                return "GroupPerformanceCombinedReportHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                // Always true, regardless of assignment.
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // Embedded resource name qualified by namespace and folder. Renaming or relocating
                // the .rpt requires changing this string to match.
                return "JalvoVia.Reports.GroupPerformanceCombinedReportHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        /// <summary>
        /// Not browsable and not serialized by the designer. Returns the section at index 0, the
        /// top of the layout.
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
        public Section GroupHeaderSection1 {
            // The group header lives at index 2. Together with the group footer at index 4, it
            // encloses Section3 at index 3, giving exactly one grouping level.
            get {
                return ((Section)(this.ReportDefinition.Sections[2]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3 {
            get {
                return ((Section)(this.ReportDefinition.Sections[3]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section GroupFooterSection1 {
            get {
                return ((Section)(this.ReportDefinition.Sections[4]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section4 {
            get {
                return ((Section)(this.ReportDefinition.Sections[5]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5 {
            get {
                // Index 6, the seventh section. This accessor assumes the template defines all
                // seven.
                return ((Section)(this.ReportDefinition.Sections[6]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_StartTime {
            get {
                // Parameter field 0 is taken as the start parameter and field 1 as the end
                // parameter. Only the order in the template decides which value each property
                // gives.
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
    /// Uses the report.bmp image from the ExportOptions assembly as the designer toolbox icon.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedGroupPerformanceCombinedReportHourly : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport {
    
        public CachedGroupPerformanceCombinedReportHourly() {}
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                // Constant true, so the host may always cache this report.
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
                // Returns false, so database logon information stays unshared between cached
                // reports.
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
                // Returns the library's default timeout constant.
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
                // do nothing
            }
        }
    
        public virtual ReportDocument CreateReport() {
            // Each call produces a separate new report object. Copying Site gives the new report
            // the same designer or container site as this component.
            GroupPerformanceCombinedReportHourly rpt = new GroupPerformanceCombinedReportHourly();
            rpt.Site = this.Site;
            return rpt;
        }
    
        public virtual string GetCustomizedCacheKey(RequestContext request) {
            // Null is returned for any request, so no customized cache key is supplied.
            string key = null;
            return key;
        }
    }
}
