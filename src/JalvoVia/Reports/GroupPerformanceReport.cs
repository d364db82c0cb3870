namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for GroupPerformanceReport.rpt. Its resource names and its
    /// NewGenerator flag are constants, and setting any of them is silently ignored.
    /// </summary>
    public class GroupPerformanceReport : ReportClass {
        
        public GroupPerformanceReport() {
        }
        
        public override string ResourceName {
            get {
                return "GroupPerformanceReport.rpt";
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
                // JalvoVia.Reports plus the ResourceName value. Keep the two strings in step.
                return "JalvoVia.Reports.GroupPerformanceReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
