/*
 * Shows a modal WPF dialog for creating a branch, owned by Rhino's main window and pre-filled with
 * the local branch names given at construction. The user's choices come back through the out
 * parameters.
 */
using System.Collections.Generic;
using System.Windows.Interop;
using SELNEVO.DiffUI.Core;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.WPFCore.Dialogs;
using Rhino;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class BranchCreatorService : IBranchCreatorService
    {
        private readonly IEnumerable<string> _localBranchNames;

        public BranchCreatorService(IEnumerable<string> localBranchNames)
        {
            _localBranchNames = localBranchNames;
        }
        public bool TryCreateBranch(out string branchName, out string baseBranchName, out bool checkout)
        {
            branchName = null;
            baseBranchName = null;
            // The outs are reset first so that every return path leaves them assigned.
            checkout = false;
            CreateBranchDialog createBranchDialog = new();
            // Setting the interop owner keeps the WPF dialog on top of Rhino's main window, which
            // is a native handle rather than a WPF window.
            new WindowInteropHelper(createBranchDialog).Owner = RhinoApp.MainWindowHandle();

            foreach (var name in _localBranchNames)
            {
                createBranchDialog.Model.LocalBranchNames.Add(name);
            }

            // The first listed branch becomes the default base branch; with an empty list the base
            // is left as the model has it.
            if (createBranchDialog.Model.LocalBranchNames.Count > 0)
            {
                createBranchDialog.Model.BaseBranchName = createBranchDialog.Model.LocalBranchNames[0];
            }

            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation;
            // cancelling or closing leaves the outs null or false and returns false.
            if (createBranchDialog.ShowDialog() == true)
            {
                branchName = createBranchDialog.Model.NewBranchName;
                baseBranchName = createBranchDialog.Model.BaseBranchName;
                checkout = createBranchDialog.Model.Checkout;
                return true;
            }
            return false;
        }
    }
}
