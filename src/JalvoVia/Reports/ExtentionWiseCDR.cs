/*
 * Wraps a Crystal Reports template embedded in the assembly in two classes. ExtentionWiseCDR is a
 * typed report that names its resource and exposes its sections and two parameters by fixed
 * position in the loaded definition. CachedExtentionWiseCDR is a component that a report host can
 * use to get the report and its caching settings. Each call to CreateReport builds a fresh
 * ExtentionWiseCDR. Assignments to the fixed settings on both classes are ignored.
 */
namespace JalvoVia.Reports {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    
    /// <summary>
    /// Every accessor below looks things up by position, not by name. The section and parameter
    /// order in ExtentionWiseCDR.rpt must stay as these indexes assume. Renaming a section in the
    /// template changes nothing here, but reordering sections changes what each property returns.
    /// </summary>
    public class ExtentionWiseCDR : ReportClass {
        
        public ExtentionWiseCDR() {
        }
        
        public override string ResourceName {
            get {
                // Short file name of the template. The setter discards any assigned value, so this
                // stays fixed.
                return "ExtentionWiseCDR.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                // Reports true whatever is assigned.
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // Namespace-qualified name of the embedded resource. It has to match the manifest
                // name the build gives the .rpt file, so moving or renaming that file means
                // updating this string.
                return "JalvoVia.Reports.ExtentionWiseCDR.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        /// <summary>
        /// These attributes keep the property out of the property grid and out of
        /// designer-generated code. Index 0 is the first section of the layout.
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
            get {
                // Group header at index 2. With the group footer at index 4, it brackets Section3
                // at index 3, which gives the layout a single grouping level.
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
                // Index 6 is the last of the seven sections these accessors cover. A template with
                // fewer sections leaves nothing valid at this index.
                return ((Section)(this.ReportDefinition.Sections[6]));
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_StartTime {
            get {
                // The start parameter is the first parameter field (index 0) and the end parameter
                // is the second (index 1). Swapping their order in the template swaps what these
                // two properties return.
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
    /// Takes the icon named report.bmp from the assembly that holds ExportOptions, for display in
    /// the designer toolbox.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedExtentionWiseCDR : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport {
    
        public CachedExtentionWiseCDR() {}
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                // Always reports the report as cacheable; the setter drops assignments.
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
                // False, so database logon information is not shared between cached instances.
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
                // Uses the library's default timeout constant instead of a value of its own.
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
                // do nothing
            }
        }
    
        public virtual ReportDocument CreateReport() {
            // Each call creates a new report object, so no instance is shared between calls.
            // Copying Site places the report in the same component container as this wrapper.
            ExtentionWiseCDR rpt = new ExtentionWiseCDR();
            rpt.Site = this.Site;
            return rpt;
        }
    
        public virtual string GetCustomizedCacheKey(RequestContext request) {
            // Returns null for every request, so no customized cache key is supplied.
            string key = null;
            return key;
        }
    }
}
