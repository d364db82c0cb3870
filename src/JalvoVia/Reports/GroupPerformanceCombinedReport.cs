namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports wrapper for GroupPerformanceCombinedReport.rpt. The empty constructor sets
    /// nothing, and the three overrides return constants while discarding any assigned value.
    /// </summary>
    public class GroupPerformanceCombinedReport : ReportClass {
        
        public GroupPerformanceCombinedReport() {
        }
        
        public override string ResourceName {
            get {
                return "GroupPerformanceCombinedReport.rpt";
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
                // ResourceName qualified with the namespace. Both strings must name the same .rpt
                // file.
                return "JalvoVia.Reports.GroupPerformanceCombinedReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
