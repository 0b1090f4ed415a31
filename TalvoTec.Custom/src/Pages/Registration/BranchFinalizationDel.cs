/*
 * Async callback that takes a branch id, a branch name and a branch count.
 */
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.Registration
{
    public delegate Task BranchFinalizationDel(int branchId, string branchName, int numBranches);
}
