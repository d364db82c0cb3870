namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for GroupQueueReportHourly.rpt, separate from GroupQueueReport. Its
    /// names and its flag are constants, and assignments to them are discarded.
    /// </summary>
    public class GroupQueueReportHourly : ReportClass {
        
        public GroupQueueReportHourly() {
        }
        
        public override string ResourceName {
            get {
                return "GroupQueueReportHourly.rpt";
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
                // Namespace plus ResourceName. Update both strings together on any rename.
                return "JalvoVia.Reports.GroupQueueReportHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
