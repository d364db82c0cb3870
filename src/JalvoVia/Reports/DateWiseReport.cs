/*
 * Wraps DateWiseReport.rpt as a Crystal Reports ReportClass. The overrides return constant names
 * and NewGenerator true, and any value assigned to them is dropped.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class DateWiseReport : ReportClass {
        
        public DateWiseReport() {
        }
        
        public override string ResourceName {
            get {
                return "DateWiseReport.rpt";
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
                // Namespace plus ResourceName. Keep the same file name in both strings.
                return "JalvoVia.Reports.DateWiseReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
