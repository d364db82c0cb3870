namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for GroupQueueReport.rpt. The three overrides return constant names
    /// and NewGenerator true, and their setters do nothing.
    /// </summary>
    public class GroupQueueReport : ReportClass {
        
        public GroupQueueReport() {
        }
        
        public override string ResourceName {
            get {
                return "GroupQueueReport.rpt";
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
                // ResourceName with the namespace in front. The file name must match in both
                // strings.
                return "JalvoVia.Reports.GroupQueueReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
