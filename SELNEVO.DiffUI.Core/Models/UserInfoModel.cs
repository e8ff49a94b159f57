/*
 * Name, email and icon bytes of a user.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class UserInfoModel : ModelBase
    {
        public string Name { get; set; }
        public string Email { get; set; }

        public byte[] Icon { get; set; }
    }
}
