namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for GroupPerformanceReportHourly.rpt, separate from
    /// GroupPerformanceReport. Each override returns a fixed value, and its setter drops any
    /// assignment.
    /// </summary>
    public class GroupPerformanceReportHourly : ReportClass {
        
        public GroupPerformanceReportHourly() {
        }
        
        public override string ResourceName {
            get {
                return "GroupPerformanceReportHourly.rpt";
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
                // The namespace-qualified ResourceName. A rename means editing both strings.
                return "JalvoVia.Reports.GroupPerformanceReportHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
