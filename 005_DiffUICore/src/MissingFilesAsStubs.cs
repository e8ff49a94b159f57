namespace SELNEVO.DiffUI.Core.Models
{
    public class NestedDiffEventModel : DiffEventModel
    {
        private readonly GHGit.Core.Diff.Tree.DiffTree _tree;
        private readonly GHGit.Core.Diff.Events.IDiffEvent _model;
        private System.Collections.Generic.IEnumerable<GHGit.Core.Diff.Events.IDiffEvent> _children;
        protected string _name;
        public string NickName;
        public readonly bool HasParent;
        private bool _canHaveChildren;
        private bool _canExpand;

        public GHGit.Core.Diff.Tree.DiffTree Tree
        {
            get { return _tree; }
        }

        public override string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(_name))
                    return _name;
                return base.Name;
            }
        }

        public GHGit.Core.Diff.Events.IDiffEvent Model
        {
            get { return _model; }
        }

        public NestedDiffEventModel(GHGit.Core.Diff.Events.IDiffEvent diffEvent, GHGit.Core.Diff.Tree.DiffTree tree, bool hasParent = false)
            : base(diffEvent)
        {
            _canHaveChildren = true;
            _canExpand = true;
            _tree = tree;
            _model = diffEvent;
            HasParent = hasParent;
            GHGit.Core.Diff.Events.DiffEventExtensions.GetName(diffEvent, tree.Before, tree.After, out _name, out NickName);
        }

        public void ExpandChildren()
        {
            if (!_canHaveChildren)
                return;
            if (_children == null)
            {
                _children = _tree.GetDiffEvents(_diffEvent);
                this.OnPropertyChanged("Children");
                CanExpand = false;
                this.OnPropertyChanged("CanExpand");
            }
        }

        public void CollapseChildren()
        {
            if (_children != null && System.Linq.Enumerable.Any(_children))
            {
                _children = null;
                this.OnPropertyChanged("Children");
                CanExpand = true;
                this.OnPropertyChanged("CanExpand");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel> GetChildren()
        {
            System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel> result = null;
            if (_children == null)
            {
                if (_canHaveChildren)
                {
                    result = new System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel>(new NestedDiffEventModel[1]);
                }
                else
                {
                    result = null;
                }
            }
            else
            {
                result = new System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel>(
                    System.Linq.Enumerable.Select(_children, child => new NestedDiffEventModel(child, _tree, false))
                );
            }
            return result;
        }

        public System.Collections.ObjectModel.ObservableCollection<NestedDiffEventModel> Children
        {
            get { return this.GetChildren(); }
        }

        public bool CanExpand
        {
            get { return _canHaveChildren && _canExpand; }
            protected set { _canExpand = value; }
        }

        public bool IsExpanded
        {
            get
            {
                if (!_canHaveChildren)
                    return false;
                return !CanExpand;
            }
            set
            {
                Expand();
            }
        }

        private void Expand()
        {
            if (CanExpand)
                ExpandChildren();
            else
                CollapseChildren();
        }

        public System.Windows.Input.ICommand ExpandCommand
        {
            get
            {
                return new SELNEVO.DiffUI.Core.Commands.RelayCommand(() => { Expand(); });
            }
        }
    }

    public class PersistentDataChangedEventModel : DetailedEventModel
    {
        public PersistentDataChangedEventModel(GHGit.Core.Diff.Events.IDiffEvent diffEvent, GHGit.Core.Data.Graph.NodeGraph before, GHGit.Core.Data.Graph.NodeGraph after)
        {
            var persistentDataDiffEvent = diffEvent as GHGit.Core.Diff.Events.PersistentDataDiffEvent;
            GHGit.Core.Data.Graph.Node node;
            if (!before.TryGetNode(persistentDataDiffEvent.ParentId, out node))
            {
                if (!after.TryGetNode(persistentDataDiffEvent.ParentId, out node))
                {
                    throw new System.ArgumentException("Invalid parent id!");
                }
            }
            GHGit.Core.Data.Graph.ParamNode paramNode;
            GHGit.Core.Data.Graph.ComponentNode componentNode;
            switch (GHGit.Core.Data.Graph.NodeExtensions.GetNodeType(node, out paramNode, out componentNode))
            {
                case GHGit.Core.Data.Graph.NodeType.ComponentNode:
                    ComponentName = componentNode.Component.Name;
                    ComponentType = "Component";
                    break;
                case GHGit.Core.Data.Graph.NodeType.ParamNode:
                    ComponentName = paramNode.Param.Name;
                    ComponentType = "Parameter";
                    break;
            }
            BeforeChanges = persistentDataDiffEvent.Before;
            AfterChanges = persistentDataDiffEvent.After;
        }

        public string ComponentName { get; private set; }
        public string ComponentType { get; private set; }
        public GHGit.Core.Data.PersistentDataObject BeforeChanges { get; private set; }
        public GHGit.Core.Data.PersistentDataObject AfterChanges { get; private set; }
    }

    public class LicenseAgreement
    {
        public System.DateTime AcceptedDate { get; set; }
        public string EmailOfUserThatAccepted { get; set; }
        public string Version { get; set; }
    }

    public static class LicenseAgreementFactory
    {
        private const string LICENSE_VERSION = "1.0";

        public static LicenseAgreement CreateAccepted(string emailOfUserThatAccepted)
        {
            return new LicenseAgreement
            {
                AcceptedDate = System.DateTime.UtcNow,
                EmailOfUserThatAccepted = emailOfUserThatAccepted,
                Version = LICENSE_VERSION,
            };
        }
    }

    public class UserSettings
    {
        private const string FILENAME = "BranchHopperSettings.json";
        public LicenseAgreement LicenseAgreement { get; set; }
        public SELNEVO.DiffUI.Core.Models.Settings.UIOverlaySettings UIOverlaySettings { get; set; }

        private static string GetSettingsFilePath()
        {
            return System.IO.Path.Combine(GHGit.Core.FileSystem.DirectoryUtils.GetValidAppDataPath(), FILENAME);
        }

        public static UserSettings Load()
        {
            try
            {
                return System.Text.Json.JsonSerializer.Deserialize<UserSettings>(System.IO.File.ReadAllText(GetSettingsFilePath()));
            }
            catch (System.Exception)
            {
                return Default;
            }
        }

        private static UserSettings Default { get; set; } = new UserSettings()
        {
            UIOverlaySettings = SELNEVO.DiffUI.Core.Models.Settings.UIOverlaySettings.CreateDefault()
        };

        public void Save()
        {
            var jsonText = System.Text.Json.JsonSerializer.Serialize(this, new System.Text.Json.JsonSerializerOptions()
            {
                WriteIndented = true,
            });
            try
            {
                System.IO.File.WriteAllText(GetSettingsFilePath(), jsonText);
            }
            catch (System.Exception)
            {
                // ignored
            }
        }
    }

    public class UserInfoModel : ModelBase
    {
        public string Name { get; set; }
        public string Email { get; set; }

        public byte[] Icon { get; set; }
    }

    public class VCBranchModel : ModelBase
    {
        public string Name { get; set; }
    }

    public class VCTrackedItemModel : ExpandableModelBase<object, VCTrackedItemModel>
    {
        private readonly SELNEVO.GitIntegration.Data.ChangedItem _item;

        public string Name { get; set; }

        public byte[] Icon { get; set; }

        public TrackedItemType ItemType { get; set; }

        public VCTrackedItemModel(SELNEVO.GitIntegration.Data.ChangedItem changedItem)
        {
            _item = changedItem;
            Name = _item.Path;
            switch (_item.Type)
            {
                case SELNEVO.GitIntegration.Data.ChangedItemType.Folder:
                    ItemType = TrackedItemType.Folder;
                    Icon = SELNEVO.DiffUI.Core.Properties.Resources.folder;
                    break;
                case SELNEVO.GitIntegration.Data.ChangedItemType.File:
                    ItemType = TrackedItemType.File;
                    Icon = SELNEVO.DiffUI.Core.Properties.Resources.file;
                    break;
                case SELNEVO.GitIntegration.Data.ChangedItemType.VPFile:
                    ItemType = TrackedItemType.VPFile;
                    Icon = SELNEVO.DiffUI.Core.Properties.Resources.vp_file;
                    break;
            }
        }

        protected override System.Collections.Generic.IEnumerable<object> CalculateChildren()
        {
            return System.Linq.Enumerable.Empty<object>();
        }

        protected override System.Collections.Generic.IEnumerable<VCTrackedItemModel> ConvertChildModels(System.Collections.Generic.IEnumerable<object> children)
        {
            return System.Linq.Enumerable.Empty<VCTrackedItemModel>();
        }
    }
}

namespace SELNEVO.DiffUI.Core.Models.Settings
{
    public class UIOverlaySettings
    {
        public bool DisplayMoved { get; set; }
        public bool DisplayDeleted { get; set; }
        public bool DisplayAdded { get; set; }
        public bool DisplayNewConnection { get; set; }
        public bool DisplayRemovedConnection { get; set; }
        public bool DisplayDataChanges { get; set; }

        public static UIOverlaySettings CreateDefault()
        {
            return new UIOverlaySettings
            {
                DisplayMoved = true,
                DisplayDeleted = true,
                DisplayAdded = true,
                DisplayNewConnection = true,
                DisplayRemovedConnection = true,
                DisplayDataChanges = true,
            };
        }
    }
}

namespace SELNEVO.DiffUI.Core.Models.Canvas
{
    public class CanvasComponentContainer : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        private System.Drawing.RectangleF _viewBounds;

        public string Name { get; set; }
        public string NickName { get; set; }
        public System.Drawing.RectangleF GlobalBounds { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<CanvasParamContainer> InputParams { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<CanvasParamContainer> OutputParams { get; set; }

        public System.Drawing.RectangleF ViewBounds
        {
            get { return _viewBounds; }
            set { this.SetProperty(ref _viewBounds, value); }
        }
    }

    public class CanvasComponentModel : CanvasComponentModelBase
    {
        public const float CORNER_RADIUS = 10f;
        public const float PARAMS_OFFSET = 1f;

        public CanvasParamModel[] _inputs = new CanvasParamModel[] {  };
        public CanvasParamModel[] _outputs = new CanvasParamModel[] {  };

        public string NameBackgroundData { get; protected set; } = string.Empty;

        public CanvasComponentModel(string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
            : base(name, nickName, pivot, bounds)
        {
            
        }

        public CanvasComponentModel(System.Collections.Generic.IEnumerable<CanvasParamModel> inputs, System.Collections.Generic.IEnumerable<CanvasParamModel> outputs, string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
            : base(name, nickName, pivot, bounds)
        {
            _inputs = System.Linq.Enumerable.ToArray(inputs);
            _outputs = System.Linq.Enumerable.ToArray(outputs);
        }

        private static float GetParamsColumnWidth(float componentWidth)
        {
            if (componentWidth < 50f)
                return 0f;
            return componentWidth / 5f;
        }

        private static float[] CalcParamsYPositions(int count, System.Drawing.SizeF layoutSize, float paramSize, System.Drawing.PointF basePivot)
        {
            var verticalPositions = new float[count];
            var verticalOffset = layoutSize.Height / (count + 1);
            for (var i = 0; i < count; i++)
            {
                verticalPositions[i] = (verticalOffset * (i + 1)) + basePivot.Y - paramSize;
            }
            return verticalPositions;
        }

        public override void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft)
        {
            var originalOnScreenSize = CalculateLayoutSize(targetSize, _originalBounds.Size);
            LayoutSize = originalOnScreenSize;

            OutlineData = CanvasUtilities.CreateRoundedRectanglePathData(originalOnScreenSize, CORNER_RADIUS, topLeft);
            OutlineData = CanvasUtilities.CreateRoundedRectanglePathData(originalOnScreenSize, CORNER_RADIUS, System.Drawing.PointF.Empty);

            var paramColumnWidth = GetParamsColumnWidth(originalOnScreenSize.Width);
            var paramSize = paramColumnWidth * 0.5f * 0.85f;
            var paramOffset = (paramColumnWidth - (paramSize * 2f)) / 2f;
            NameBackgroundData = CanvasUtilities.CreateRoundedRectanglePathData(new System.Drawing.SizeF(originalOnScreenSize.Width - 2f * paramColumnWidth, originalOnScreenSize.Height), 5f, new System.Drawing.PointF(paramColumnWidth, 0f));

            if (_inputs.Length != 0 && paramColumnWidth > 0f)
            {
                var paramTargetSize = new System.Drawing.SizeF(paramSize, paramSize);
                var inputsVerticalPositions = CalcParamsYPositions(_inputs.Length, originalOnScreenSize, paramSize, topLeft);
                for (var i = 0; i < _inputs.Length; i++)
                {
                    var paramTopLeft = new System.Drawing.PointF(topLeft.X + paramOffset, inputsVerticalPositions[i]);
                    _inputs[i].CalculateLayout(paramTargetSize, paramTopLeft);
                }
            }

            if (_outputs.Length != 0 && paramColumnWidth > 0f)
            {
                var paramTargetSize = new System.Drawing.SizeF(paramSize, paramSize);
                var outputsVerticalPositions = CalcParamsYPositions(_outputs.Length, originalOnScreenSize, paramSize, topLeft);
                for (var i = 0; i < _outputs.Length; i++)
                {
                    var paramTopLeft = new System.Drawing.PointF(topLeft.X + originalOnScreenSize.Width - paramColumnWidth + paramOffset, outputsVerticalPositions[i]);
                    _outputs[i].CalculateLayout(paramTargetSize, paramTopLeft);
                }
            }

            if (paramColumnWidth <= 0.0)
            {
                foreach (var input in _inputs)
                    input.IsVisible = false;
                foreach (var output in _outputs)
                    output.IsVisible = false;
            }

            TopLeft = topLeft;
            IsVisible = true;
            OnPropertyChanged("TopLeft");
            OnPropertyChanged("OutlineData");
            OnPropertyChanged("NameBackgroundData");
        }
    }

    public abstract class CanvasComponentModelBase : CanvasItemModelBase
    {
        protected readonly System.Drawing.PointF _originalPivot;
        protected readonly System.Drawing.RectangleF _originalBounds;

        public string Name { get; protected set; }
        public string NickName { get; protected set; }
        public System.Drawing.SizeF LayoutSize { get; protected set; }

        protected CanvasComponentModelBase(string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
        {
            Name = name;
            NickName = nickName;
            _originalPivot = pivot;
            _originalBounds = bounds;
        }

        protected static System.Drawing.SizeF CalculateLayoutSize(System.Drawing.SizeF targetSize, System.Drawing.SizeF originalBounds)
        {
            var num = originalBounds.Width / originalBounds.Height;
            System.Drawing.SizeF sizeF;
            if (num > 1.0)
            {
                sizeF = new System.Drawing.SizeF(targetSize.Width, targetSize.Width / num);
            }
            else
            {
                sizeF = new System.Drawing.SizeF(targetSize.Height * num, targetSize.Height);
            }
            return sizeF;
        }
    }

    public class CanvasConnectionModel : CanvasItemModelBase
    {
        public override void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft)
        {
        }
    }

    public abstract class CanvasItemModelBase : SELNEVO.DiffUI.Core.ViewModels.ViewModelBase
    {
        public string CanvasName { get; protected set; }
        public System.Drawing.PointF TopLeft { get; protected set; }
        public bool IsVisible 
        { 
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        public string OutlineData { get; protected set; } = string.Empty;
        public string OutlineFillColor { get; protected set; } = "Transparent";

        private bool _isVisible = true;

        public abstract void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft);
    }

    public class CanvasParamContainer : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        private System.Drawing.RectangleF _viewBounds;

        public string Name { get; set; }
        public string NickName { get; set; }
        public System.Drawing.RectangleF GlobalBounds { get; set; }

        public System.Drawing.RectangleF ViewBounds
        {
            get { return _viewBounds; }
            set { this.SetProperty(ref _viewBounds, value); }
        }
    }

    public class CanvasParamModel : CanvasComponentModelBase
    {
        public CanvasParamModel(string name, string nickName, System.Drawing.PointF pivot, System.Drawing.RectangleF bounds)
            : base(name, nickName, pivot, bounds)
        {
            
        }
        public bool IsFreeFloating { get; set; }

        public override void CalculateLayout(System.Drawing.SizeF targetSize, System.Drawing.PointF topLeft)
        {
            var originalOnScreenSize = CalculateLayoutSize(targetSize, _originalBounds.Size);
            OutlineData = CanvasUtilities.CreateCirclePathData(targetSize, System.Drawing.PointF.Empty);
            TopLeft = topLeft;
            IsVisible = true;
            OnPropertyChanged("TopLeft");
            OnPropertyChanged("OutlineData");
        }
    }
}

namespace SELNEVO.DiffUI.Core.Interfaces
{
    public class LicenseService : ILicenseService
    {
        string ILicenseService.GetBranchHopperVersion()
        {
            return this.GetType().Assembly.GetName().Version.ToString();
        }

        LicenseVersion ILicenseService.GetLatestLicenseVersion()
        {
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Cast<LicenseVersion>(System.Enum.GetValues(typeof(LicenseVersion))), v => (int)v));
        }

        string ILicenseService.GetLicenseContent(LicenseVersion version)
        {
            string resource = "";
            if (version == LicenseVersion.V1_0)
            {
                resource = SELNEVO.DiffUI.Core.Properties.Resources.LicenseContent_V1_0;
            }
            return resource;
        }
    }

    public class SettingsService : ISettingsService
    {
        SELNEVO.DiffUI.Core.Models.UserSettings ISettingsService.LoadSettings()
        {
            return SELNEVO.DiffUI.Core.Models.UserSettings.Load();
        }

        void ISettingsService.SaveSettings(SELNEVO.DiffUI.Core.Models.UserSettings settings)
        {
            settings.Save();
        }
    }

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
            return (this.dateOfExpiry - System.DateTime.UtcNow).Days;
        }

        public bool IsPluginExpired()
        {
            return System.DateTime.UtcNow >= this.dateOfExpiry;
        }

        public bool IsPluginExpiringSoon()
        {
            return (this.dateOfExpiry - System.DateTime.UtcNow).Days <= 7;
        }
    }
}

namespace SELNEVO.DiffUI.Core.Events
{
    public class DialogCloseRequestedEventArgs : System.EventArgs
    {
        public readonly bool CloseWithSuccess;

        public DialogCloseRequestedEventArgs(bool closeWithSuccess)
        {
            CloseWithSuccess = closeWithSuccess;
        }

        public delegate void DialogCloseRequestedEventHandler(object sender, DialogCloseRequestedEventArgs e);
    }

    public class DiffEventRemovedEvent : System.EventArgs
    {
        public GHGit.Core.Diff.Events.IDiffEvent Event { get; private set; }

        public DiffEventRemovedEvent(GHGit.Core.Diff.Events.IDiffEvent @event)
        {
            Event = @event;
        }

        public delegate void DiffEventRemovedEventHandler(object sender, DiffEventRemovedEvent args);
    }
}

namespace SELNEVO.DiffUI.Core.DiffEventsOverlay.Utils
{
    public static class Pens
    {
        private static System.Drawing.Pen CreateDashedPen(System.Drawing.Color color, float width)
        {
            var dashValues = new float[] { 10f, 5f, 5f, 5f };
            return new System.Drawing.Pen(color, width)
            {
                DashPattern = dashValues,
                DashCap = System.Drawing.Drawing2D.DashCap.Round
            };
        }

        private static System.Drawing.Pen CreateDottedPen(System.Drawing.Color color, float width)
        {
            return new System.Drawing.Pen(color, width)
            {
                DashStyle = System.Drawing.Drawing2D.DashStyle.Dot,
                DashCap = System.Drawing.Drawing2D.DashCap.Round,
                EndCap = System.Drawing.Drawing2D.LineCap.Round,
                StartCap = System.Drawing.Drawing2D.LineCap.Round
            };
        }

        public static System.Drawing.Color NewWireColor = System.Drawing.ColorTranslator.FromHtml("#A5DBBF");
        public static System.Drawing.Color DeletedWireColor = System.Drawing.ColorTranslator.FromHtml("#E49E96");
        public static System.Drawing.Color MovedWireColor = System.Drawing.ColorTranslator.FromHtml("#E4F2EB");
        public static System.Drawing.Color DataChangedWireColor = System.Drawing.ColorTranslator.FromHtml("#ffb547");
        public static System.Drawing.Color ComponentOutlineColor = System.Drawing.Color.Black;
        public static float WireThickness = 5f;
        public static int FillAlpha = 100;

        public static System.Drawing.Pen NewConnectionWire = CreateDashedPen(NewWireColor, WireThickness);
        public static System.Drawing.Pen DeletedConnectionWire = CreateDashedPen(DeletedWireColor, WireThickness);

        public static System.Drawing.Pen NewComponentOutline = new System.Drawing.Pen(NewWireColor, WireThickness);
        public static System.Drawing.Pen DeletedComponentOutline = CreateDottedPen(DeletedWireColor, WireThickness);
        public static System.Drawing.Pen MovedComponentOutline = CreateDottedPen(MovedWireColor, WireThickness);
        public static System.Drawing.Pen GenericComponentOutline = new System.Drawing.Pen(ComponentOutlineColor, 0.5f);

        public static System.Drawing.Brush NewComponentFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, NewWireColor));
        public static System.Drawing.Brush DeletedComponentFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, DeletedWireColor));
        public static System.Drawing.Brush MovedComponentFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, MovedWireColor));
        public static System.Drawing.Brush DataChangedFill = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillAlpha, DataChangedWireColor));
    }
}
