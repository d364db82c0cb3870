/*
 * Gives typed access to the embedded GroupAbandonHourlyReport.rpt template through two classes.
 * GroupAbandonHourlyReport fixes the resource names and reaches its seven sections and two
 * parameters by position in the loaded report definition. CachedGroupAbandonHourlyReport
 * implements the library's cached-report contract. It hands out a new GroupAbandonHourlyReport on
 * each CreateReport call and returns constant cache settings. All setters on both classes leave
 * their properties unchanged.
 */
namespace JalvoVia.Reports {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    
    
    /// <summary>
    /// Sections and parameters are read by index, so their order in the .rpt template is a
    /// precondition for every accessor here. Inserting a section before the group header, for
    /// example, would shift GroupHeaderSection1 onto what is now Section2's slot.
    /// </summary>
    public class GroupAbandonHourlyReport : ReportClass {
        
        public GroupAbandonHourlyReport() {
        }
        
        public override string ResourceName {
            get {
                // Bare file name of the template. Assignments are ignored.
                return "GroupAbandonHourlyReport.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                // Constant true; a value set from outside has no effect.
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // Fully qualified manifest name of the embedded template. It must agree with the
                // namespace and folder the .rpt is embedded under, or the resource lookup has
                // nothing to find.
                return "JalvoVia.Reports.GroupAbandonHourlyReport.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        /// <summary>
        /// Hidden from both the property grid and designer serialization. This property returns the
        /// section at index 0.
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
            // Index 2 holds the group header. The group footer sits at index 4 and Section3 at
            // index 3 lies between them, so the template has one group level.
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
                // Index 6, the seventh and last section reached here. It exists only if the
                // template has at least seven sections.
                return ((Section)(this.ReportDefinition.Sections[6]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_StartTime {
            get {
                // The start parameter is parameter field 0 and the end parameter is field 1. The
                // names on these properties do not take part in the lookup.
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
    /// Shows report.bmp, taken from the assembly containing ExportOptions, as this component's
    /// toolbox icon.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedGroupAbandonHourlyReport : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport {
    
        public CachedGroupAbandonHourlyReport() {}
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                // Always cacheable; assigning false does nothing.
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
                // Fixed at false, so database logon details are not shared across cached copies.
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
                // Defers to the library's standard timeout constant.
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
                // do nothing
            }
        }
    
        public virtual ReportDocument CreateReport() {
            // Builds a fresh report on every call rather than reusing one. Copying Site gives the
            // new report the same container site as this component.
            GroupAbandonHourlyReport rpt = new GroupAbandonHourlyReport();
            rpt.Site = this.Site;
            return rpt;
        }
    
        public virtual string GetCustomizedCacheKey(RequestContext request) {
            // The request is not consulted and the result is always null, so no custom cache key
            // is produced.
            string key = null;
            return key;
        }
    }
}
