/*
 * A version-control branch, known by its name.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class VCBranchModel : ModelBase
    {
        public string Name { get; set; }
    }
}
