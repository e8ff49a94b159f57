/*
 * Compares a fixed expiry instant, given at construction, with the current UTC time.
 */
namespace SELNEVO.DiffUI.Core.Interfaces
{
    public class TimeBombService : ITimeBombService
    {
        private System.DateTime dateOfExpiry;

        public TimeBombService(System.DateTime dateOfExpiry)
        {
            this.dateOfExpiry = dateOfExpiry;
        }

        public int GetRemainingDays()
        {
            if (System.DateTime.UtcNow >= this.dateOfExpiry)
                return 0;
            // Days counts whole days and drops the rest, e.g. 1 day 23 hours left gives 1.
            return (this.dateOfExpiry - System.DateTime.UtcNow).Days;
        }

        public bool IsPluginExpired()
        {
            return System.DateTime.UtcNow >= this.dateOfExpiry;
        }

        public bool IsPluginExpiringSoon()
        {
            // Also true after expiry, since negative Days are at most 7; 7 days 23 hours left
            // gives 7 and so true.
            return (this.dateOfExpiry - System.DateTime.UtcNow).Days <= 7;
        }
    }
}
