/*
 * Crystal Reports class for DateWiseLog.rpt. Its names and NewGenerator are fixed values, and
 * their setters ignore anything assigned.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class DateWiseLog : ReportClass {
        
        public DateWiseLog() {
        }
        
        public override string ResourceName {
            get {
                return "DateWiseLog.rpt";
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
                // The qualified copy of ResourceName. A rename means editing both strings.
                return "JalvoVia.Reports.DateWiseLog.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
