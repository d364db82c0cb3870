/*
 * Crystal Reports class for GroupAnsweredReport.rpt. Its resource names and NewGenerator are
 * fixed, and assigning any of them has no effect.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class GroupAnsweredReport : ReportClass {
        
        public GroupAnsweredReport() {
        }
        
        public override string ResourceName {
            get {
                return "GroupAnsweredReport.rpt";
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
                // The qualified form of ResourceName. The same file name must appear in both
                // strings.
                return "JalvoVia.Reports.GroupAnsweredReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
