/*
 * Crystal Reports class for DatewisePerformanceReportType2.rpt, a layout separate from
 * DatewisePerformanceReport. Its resource names and its NewGenerator flag are constants, and their
 * setters ignore every assignment.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class DatewisePerformanceReportType2 : ReportClass {
        
        public DatewisePerformanceReportType2() {
        }
        
        public override string ResourceName {
            get {
                return "DatewisePerformanceReportType2.rpt";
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
                // The namespace-qualified ResourceName. Keep the Type2 suffix identical in both
                // strings.
                return "JalvoVia.Reports.DatewisePerformanceReportType2.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
