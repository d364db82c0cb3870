/*
 * Crystal Reports class for CalledNoWiseSummary.rpt. The resource names and NewGenerator are
 * constants, so an assignment to any of them is silently ignored.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class CalledNoWiseSummary : ReportClass {
        
        public CalledNoWiseSummary() {
        }
        
        public override string ResourceName {
            get {
                return "CalledNoWiseSummary.rpt";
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
                // ResourceName with the namespace in front. A rename has to be made in both
                // strings.
                return "JalvoVia.Reports.CalledNoWiseSummary.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
