namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for ServiceResponsePerformanceHourly.rpt, separate from
    /// ServiceResponsePerformance. The three overrides return constants and discard any value
    /// assigned to them.
    /// </summary>
    public class ServiceResponsePerformanceHourly : ReportClass {
        
        public ServiceResponsePerformanceHourly() {
        }
        
        public override string ResourceName {
            get {
                return "ServiceResponsePerformanceHourly.rpt";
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
                // The namespace-qualified form of ResourceName. A rename has to be made in both
                // strings.
                return "JalvoVia.Reports.ServiceResponsePerformanceHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
