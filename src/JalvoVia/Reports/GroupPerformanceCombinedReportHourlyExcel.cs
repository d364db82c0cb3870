/*
 * Pairs the embedded GroupPerformanceCombinedReportHourlyExcel.rpt template with a typed report
 * class and a cached-report component. The report class hard-codes its resource names and reads
 * its seven sections and two parameters by position from the loaded definition. The component
 * exposes constant caching values through the library's cached-report interface. Each time
 * CreateReport is called, it builds a new report object and passes along its Site. Values assigned
 * to any of the fixed properties are discarded.
 */
namespace JalvoVia.Reports {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    
    
    /// <summary>
    /// Positions, not names, select each section and parameter below. The .rpt layout must keep
    /// seven sections, with the group header third and the group footer fifth, and the start and
    /// end parameters in that order.
    /// </summary>
    public class GroupPerformanceCombinedReportHourlyExcel : ReportClass {
        
        public GroupPerformanceCombinedReportHourlyExcel() {
        }
        
        public override string ResourceName {
            get {
                // File name of the template. Its setter is empty, so the value cannot be replaced.
                return "GroupPerformanceCombinedReportHourlyExcel.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                // Fixed at true; setting it has no effect.
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // Manifest name under which the template is embedded. It must track any change to
                // the .rpt file's name or folder.
                return "JalvoVia.Reports.GroupPerformanceCombinedReportHourlyExcel.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        /// <summary>
        /// Kept out of the property grid and designer code. Returns the first section, at index 0.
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
            // Index 2 holds the group header and index 4 holds its footer. Section3 at index 3
            // falls between them, so there is one level of grouping.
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
                // The seventh section, at index 6. This lookup relies on the template keeping that
                // many sections.
                return ((Section)(this.ReportDefinition.Sections[6]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_StartTime {
            get {
                // Index 0 is read as the start parameter and index 1 as the end parameter.
                // Reordering parameters in the template would silently swap them.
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
    /// The designer toolbox icon is report.bmp, loaded from the assembly that defines
    /// ExportOptions.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedGroupPerformanceCombinedReportHourlyExcel : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport {
    
        public CachedGroupPerformanceCombinedReportHourlyExcel() {}
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                // Always signals that this report can be cached.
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
                // Database logon information is never shared between cached instances.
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
                // Relies on the library's default cache timeout.
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
                // do nothing
            }
        }
    
        public virtual ReportDocument CreateReport() {
            // A new report is made on every call, so callers never receive a shared instance.
            // Copying Site ties the new report to this component's container.
            GroupPerformanceCombinedReportHourlyExcel rpt = new GroupPerformanceCombinedReportHourlyExcel();
            rpt.Site = this.Site;
            return rpt;
        }
    
        public virtual string GetCustomizedCacheKey(RequestContext request) {
            // Always null, whatever request is passed, so the report has no customized cache key.
            string key = null;
            return key;
        }
    }
}
