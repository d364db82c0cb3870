/*
 * Crystal Reports class bound to DateWiseCDR.rpt. All three overrides return constants, and
 * assignments to them have no effect.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class DateWiseCDR : ReportClass {
        
        public DateWiseCDR() {
        }
        
        public override string ResourceName {
            get {
                return "DateWiseCDR.rpt";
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
                // ResourceName with the namespace prefixed. The two strings must stay in step.
                return "JalvoVia.Reports.DateWiseCDR.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
