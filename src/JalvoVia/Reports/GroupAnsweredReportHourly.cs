/*
 * Crystal Reports class for GroupAnsweredReportHourly.rpt, separate from GroupAnsweredReport. The
 * overrides return constant values, and every setter ignores what is assigned.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class GroupAnsweredReportHourly : ReportClass {
        
        public GroupAnsweredReportHourly() {
        }
        
        public override string ResourceName {
            get {
                return "GroupAnsweredReportHourly.rpt";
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
                // Namespace prefix plus ResourceName. Edit both strings together if the layout is
                // renamed.
                return "JalvoVia.Reports.GroupAnsweredReportHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
