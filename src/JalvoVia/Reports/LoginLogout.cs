namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Wraps LoginLogout.rpt as a Crystal Reports ReportClass. The overrides return fixed values,
    /// and every setter ignores what it is given.
    /// </summary>
    public class LoginLogout : ReportClass {
        
        public LoginLogout() {
        }
        
        public override string ResourceName {
            get {
                return "LoginLogout.rpt";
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
                // The qualified copy of ResourceName. Keep the two strings in step.
                return "JalvoVia.Reports.LoginLogout.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
