/*
 * Crystal Reports class for DatewisePerformanceReport.rpt. The empty constructor leaves all
 * behaviour to three constant-valued overrides, and each of their setters does nothing.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class DatewisePerformanceReport : ReportClass {
        
        public DatewisePerformanceReport() {
        }
        
        public override string ResourceName {
            get {
                return "DatewisePerformanceReport.rpt";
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
                // ResourceName with the JalvoVia.Reports prefix. The two strings must name the
                // same layout.
                return "JalvoVia.Reports.DatewisePerformanceReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
