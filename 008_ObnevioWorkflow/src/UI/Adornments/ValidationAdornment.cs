/*
 * Draws an error or warning icon on an activity in the workflow canvas. On a click, or on the
 * first hover, it fills a context menu with the activity's validation messages. Every adornment
 * shares lazily loaded static images and one ContextMenuStrip. The menu's Tag records which
 * adornment opened it, and static Opened/Closed handlers keep isValidationMenuShowing in step, so
 * IsHot and CloseMenu can tell whether this instance owns the open menu. Messages from enabled
 * descendants of a collapsed composite are folded in, and clicking one expands its parents;
 * clicking an ordinary message selects its property instead.
 */
namespace Obnevio.Workflow.UI.Adornments
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Workflow.ComponentModel.Compiler;
    using Obnevio;
    using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;

    public class ValidationAdornment : ImageAdornment
    {
        /// <summary>
        /// Each image is filled once by its matching static property and then shared by every
        /// adornment, so these bitmaps must never be flipped or changed in place.
        /// </summary>
        private static Image errorImage = null;
        private static Image warningImage = null;
        private static Image largeErrorImage = null;
        private static Image largeWarningImage = null;
        /// <summary>
        /// Left margin in pixels for items listed under a header; the same amount is taken off the
        /// allowed line length when items are indented.
        /// </summary>
        private const int WarningIndentAmount = 25;

        // We need to track if this menu is being displayed from mouse-over so
        // that mouse-move events outside this area don't close it.
        private static bool isValidationMenuShowing = false;
        /// <summary>
        /// One menu serves all adornments; it is created on first use by ValidationMenu, which also
        /// attaches the Opened/Closed handlers once.
        /// </summary>
        private static ContextMenuStrip validationErrorMenu;
        /// <summary>
        /// Set once a hover has opened the menu, so later hover events do nothing until the setter
        /// of IsHot clears it.
        /// </summary>
        private bool hasBeenShownDueToHover;
        private bool rightToLeft;
        /// <summary>
        /// Starts from HasErrors and is changed only through IsShowingError, which also swaps the
        /// images to match.
        /// </summary>
        private bool isShowingError;

        /// <summary>
        /// An activity with errors gets the error images even if it also has warnings; only an
        /// activity without errors shows the warning icon.
        /// </summary>
        public ValidationAdornment(IActivityUI activity)
            : base(
                activity,
                activity.Activity.HasErrors ? ErrorImage : WarningImage,
                activity.Activity.HasErrors ? LargeErrorImage : LargeWarningImage,
                new ImageAdornment.AdornmentOptions())
        {
            ZOrder = 1;

            isShowingError = activity.Activity.HasErrors;
        }

        public static Image ErrorImage
        {
            get
            {
                if (errorImage == null)
                {
                    errorImage = Workflow.Resources.ValidationErrorMini;
                }

                return errorImage;
            }
        }

        public static Image WarningImage
        {
            get
            {
                if (warningImage == null)
                {
                    warningImage = Workflow.Resources.ValidationWarningMini;
                }

                return warningImage;
            }
        }

        public static Image LargeErrorImage
        {
            get
            {
                if (largeErrorImage == null)
                {
                    largeErrorImage = Workflow.Resources.ValidationErrorImage;
                }

                return largeErrorImage;
            }
        }

        /// <summary>
        /// The large warning image is made from an icon resource requested at 16x16; the Icon is
        /// disposed once converted, and only the bitmap is kept.
        /// </summary>
        public static Image LargeWarningImage
        {
            get
            {
                if (largeWarningImage == null)
                {
                    using (Icon icon = new Icon(Workflow.Resources.Warning, 16, 16))
                    {
                        largeWarningImage = icon.ToBitmap();
                    }
                }

                return largeWarningImage;
            }
        }

        /// <summary>
        /// True from the menu's Opened event until its Closed event, whichever adornment opened it.
        /// </summary>
        public static bool IsShowingMenu
        {
            get
            {
                return isValidationMenuShowing;
            }
        }

        /// <summary>
        /// Stays hot while the shared menu is open for this adornment, even after the mouse has
        /// left its bounds.
        /// </summary>
        public override bool IsHot
        {
            get
            {
                return base.IsHot || (isValidationMenuShowing && ValidationMenu.Tag == this);
            }

            set
            {
                base.IsHot = value;

                // Losing hot state re-arms hover, so the next hover after the mouse returns can
                // open the menu again.
                if (!value)
                {
                    hasBeenShownDueToHover = false;
                }
            }
        }

        /// <summary>
        /// Hidden while the canvas reports a drag in progress; otherwise the base visibility is
        /// returned unchanged.
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (base.Visible && Activity != null)
                {
                    ICanvasUI canvasUi = Activity.GetWorkflowUI() as ICanvasUI;
                    if (canvasUi != null && canvasUi.IsDragOperationInProgress)
                    {
                        return false;
                    }
                }

                return base.Visible;
            }

            set
            {
                base.Visible = value;
            }
        }

        public bool IsShowingError
        {
            get
            {
                return isShowingError;
            }

            set
            {
                // Images are only replaced on a real change, so setting the same value twice
                // leaves any mirrored copies as they are.
                if (isShowingError != value)
                {
                    isShowingError = value;
                    this.Image = value ? ErrorImage : WarningImage;
                    this.LargeImage = value ? LargeErrorImage : LargeWarningImage;
                    // The shared bitmaps are never mirrored, so a right-to-left adornment takes
                    // mirrored copies of them again.
                    if (rightToLeft)
                    {
                        this.Image = Mirrored(this.Image);
                        this.LargeImage = Mirrored(this.LargeImage);
                    }
                }
            }
        }

        public bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }

            set
            {
                if (rightToLeft != value)
                {
                    rightToLeft = value;
                    // The flip is applied to this adornment's own copies, so the shared static
                    // bitmaps are never changed; it runs only when the value changes, so the
                    // images stay in step with rightToLeft.
                    this.Image = Mirrored(this.Image);
                    this.LargeImage = Mirrored(this.LargeImage);
                }
            }
        }

        /// <summary>
        /// The flip is made on a clone, so the image passed in stays as it was.
        /// </summary>
        private static Image Mirrored(Image image)
        {
            Image mirrored = (Image)image.Clone();
            mirrored.RotateFlip(RotateFlipType.RotateNoneFlipX);
            return mirrored;
        }

        private static ContextMenuStrip ValidationMenu
        {
            get
            {
                if (validationErrorMenu == null)
                {
                    validationErrorMenu = new ContextMenuStrip();
                    validationErrorMenu.Opened += ValidationErrorMenu_Opened;
                    validationErrorMenu.Closed += ValidationErrorMenu_Closed;

                    // The menu's own image margin is turned off; the header labels still show
                    // their icons beside the text.
                    validationErrorMenu.ShowImageMargin = false;
                }

                return validationErrorMenu;
            }
        }

        /// <summary>
        /// Any mouse button opens the menu, and the click is always reported as handled.
        /// </summary>
        public override bool HandleClick(Point location, MouseButtons button)
        {
            base.HandleClick(location, button);

            this.ShowValidationErrors();
            return true;
        }

        public override bool HandleMouseHover(Point location)
        {
            base.HandleMouseHover(location);

            // A hover opens the menu only if no adornment's menu is open and this one has not
            // already opened it while hot.
            if (!isValidationMenuShowing && !hasBeenShownDueToHover)
            {
                this.ShowValidationErrors();
                hasBeenShownDueToHover = true;
            }

            return true;
        }

        public void CloseMenu()
        {
            // Closes the shared menu only if this adornment opened it, so one adornment cannot
            // close another's menu.
            if (isValidationMenuShowing && ValidationMenu.Tag == this)
            {
                ValidationMenu.Close();
            }
        }

        public override void Dispose()
        {
        }

        private void ShowValidationErrors()
        {
            // The items are copied first so they can be removed and disposed without changing the
            // collection being enumerated.
            foreach (ToolStripItem item in new System.Collections.ArrayList(ValidationMenu.Items))
            {
                ValidationMenu.Items.Remove(item);
                item.Dispose();
            }

            List<ValidationError> errorList = new List<ValidationError>();
            List<ValidationError> warningList = new List<ValidationError>();

            // Splits the activity's own messages by IsWarning, so that errors are listed before
            // warnings.
            foreach (ValidationError error in Activity.Activity.ValidationErrors)
            {
                if (error.IsWarning)
                {
                    warningList.Add(error);
                }
                else
                {
                    errorList.Add(error);
                }
            }

            // When a composite is collapsed its children's problems can't be seen on the canvas,
            // so their messages are added to this menu.
            if (Activity is ICompositeActivityUI && !(Activity as ICompositeActivityUI).IsExpanded)
            {
                foreach (ValidationError error in GetChildValidationErrors((ICompositeActivityUI)Activity))
                {
                    if (error.IsWarning)
                    {
                        warningList.Add(error);
                    }
                    else
                    {
                        errorList.Add(error);
                    }
                }
            }

            // Headers and indents appear only when both kinds exist; for example, 2 errors and 0
            // warnings give a flat list of 2 items with no header.
            bool needsHeaders = errorList.Count > 0 && warningList.Count > 0;

            if (needsHeaders)
            {
                ValidationMenu.Items.Add(
                    this.CreateErrorLabelItem(
                        Workflow.Resources.ValidationErrorsLabel,
                        Workflow.Resources.ValidationErrorMini));
            }

            foreach (ValidationError error in errorList)
            {
                this.CreateErrorContextItem(error, needsHeaders);
            }

            if (needsHeaders)
            {
                ValidationMenu.Items.Add(new ToolStripSeparator());
                ValidationMenu.Items.Add(
                    this.CreateErrorLabelItem(
                        Workflow.Resources.ValidationWarningsLabel,
                        Workflow.Resources.ValidationWarningMini));
            }

            foreach (ValidationError error in warningList)
            {
                this.CreateErrorContextItem(error, needsHeaders);
            }

            // Any canvas tooltip is hidden first so that it does not overlap the menu.
            Control canvas = this.CanvasControl;
            if (this.CanvasControl is IWorkflowUIControl)
            {
                ((IWorkflowUIControl)this.CanvasControl).HideToolTip();
            }

            // Tag must be set before Show, because the Opened and Closed handlers and IsHot read
            // the owner from it.
            ValidationMenu.Tag = this;
            // In right-to-left mode the menu is anchored at the right edge of the icon instead of
            // the left, below its bottom edge.
            ValidationMenu.Show(canvas, Bounds.X + (this.RightToLeft ? Bounds.Width : 0), Bounds.Bottom);
        }

        /// <summary>
        /// Header label with a bold font; its image is drawn at its own size rather than scaled.
        /// </summary>
        private ToolStripItem CreateErrorLabelItem(string text, Bitmap image)
        {
            ToolStripLabel label = new ToolStripLabel(text, image);
            label.Margin = new Padding(5, 0, 0, 0);
            label.ImageScaling = ToolStripItemImageScaling.None;
            label.Font = new Font(label.Font, FontStyle.Bold);

            return label;
        }

        private void CreateErrorContextItem(ValidationError error, bool indent)
        {
            string errorText = error.ErrorText;

            // Include property name as display name if the validation error is related to a property
            if (!string.IsNullOrEmpty(error.PropertyName) && error.PropertyName != "NoPropertySpecified")
            {
                // The prefix is added only when the named property exists on the activity's
                // runtime type; otherwise the raw error text is used.
                PropertyInfo mappedProp = Activity.Activity.GetType().GetProperty(error.PropertyName);
                if (mappedProp != null)
                {
                    string displayName = AttributeHelper.GetDisplayName(mappedProp, error.PropertyName);
                    errorText = string.Format("{0}: {1}", displayName, errorText);
                }
            }

            // Chop the error message if it is too long
            int maxErrorLength = DUIManagerBase.Instance.PropertiesViewer.MaxLineLengthForValidationMessages;
            // Indented items lose the indent from their limit; for example, a limit of 100 leaves
            // 75 characters per line.
            if (indent)
            {
                maxErrorLength -= WarningIndentAmount;
            }

            if (errorText.Length > maxErrorLength)
            {
                // Each piece of a long message becomes its own menu item; pieces after the first
                // get eight leading spaces so they read as continuation lines.
                string[] splitErrors = errorText.Split(maxErrorLength);

                for (int splitErrorIndex = 0; splitErrorIndex < splitErrors.Length; splitErrorIndex++)
                {
                    string errorItemText = splitErrorIndex == 0 ? splitErrors[splitErrorIndex] : "        " + splitErrors[splitErrorIndex];
                    ToolStripMenuItem item = new ToolStripMenuItem(errorItemText, null, this.ValidationErrorMenu_Click);
                    if (indent)
                    {
                        item.Margin = new Padding(WarningIndentAmount, 0, 0, 0);
                    }

                    // Every piece carries the property name, so clicking any line of a split
                    // message acts the same way.
                    item.Tag = error.PropertyName;

                    ValidationMenu.Items.Add(item);
                }
            }
            else
            {
                ToolStripMenuItem item = new ToolStripMenuItem(errorText, null, this.ValidationErrorMenu_Click);
                if (indent)
                {
                    item.Margin = new Padding(WarningIndentAmount, 0, 0, 0);
                }

                item.Tag = error.PropertyName;
                ValidationMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Walks enabled children depth-first; a disabled child is skipped along with its whole
        /// subtree. Nested composites are searched whether or not the child itself is valid.
        /// </summary>
        private ReadOnlyCollection<ValidationError> GetChildValidationErrors(ICompositeActivityUI parent)
        {
            List<ValidationError> errors = new List<ValidationError>();
            foreach (IActivityUI child in parent.Children)
            {
                if (child.Enabled)
                {
                    if (!child.Activity.IsValid)
                    {
                        foreach (ValidationError e in child.Activity.ValidationErrors)
                        {
                            // Each message is rebuilt with the child's display name in the text
                            // and the same number and warning flag. The property name is replaced
                            // by the marker plus the child's SafeName, which the click handler
                            // reads back.
                            errors.Add(new ValidationError(
                                string.Format(Workflow.Resources.ValidationError_ChildFormat, child.Activity.DisplayName, e.ErrorText),
                                e.ErrorNumber,
                                e.IsWarning,
                                "[EnsureVisible]" + child.Activity.SafeName));
                        }
                    }

                    if (child is ICompositeActivityUI)
                    {
                        errors.AddRange(GetChildValidationErrors((ICompositeActivityUI)child));
                    }
                }
            }

            return errors.AsReadOnly();
        }

        private void ValidationErrorMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            string propertyName = item.Tag as string;
            if (!string.IsNullOrEmpty(propertyName) && propertyName != "NoPropertySpecified")
            {
                IWorkflowUI workflow = this.Activity != null ? this.Activity.GetWorkflowUI() : null;
                if (workflow != null)
                {
                    // Marker items find the child by its safe name and expand each parent up to
                    // and including this adornment's activity, then return without selecting any
                    // property.
                    if (propertyName.StartsWith("[EnsureVisible]"))
                    {
                        IActivityProxyEx childActivity = workflow.Workflow.GetActivityBySafeName(propertyName.Substring("[EnsureVisible]".Length));
                        IActivityUI childActivityUi = workflow.GetActivityUI(childActivity);
                        // The loop stops right after expanding this adornment's activity; if that
                        // activity is never reached, it expands ancestors up to the root.
                        for (ICompositeActivityUI parent = childActivityUi.Parent; parent != null; parent = (parent == this.Activity ? null : parent.Parent))
                        {
                            parent.IsExpanded = true;
                        }

                        return;
                    }

                    // Ordinary items pass the property name to the property selector, if the
                    // workflow has one.
                    if (workflow.PropertySelector != null)
                    {
                        workflow.PropertySelector.SelectProperty(propertyName);
                    }
                }
            }
        }

        private static void ValidationErrorMenu_Opened(object sender, EventArgs e)
        {
            ValidationAdornment adornment = (ValidationAdornment)ValidationMenu.Tag;
            isValidationMenuShowing = true;
        }

        /// <summary>
        /// Invalidates the owner's bounds so the icon redraws once the menu no longer keeps it hot;
        /// Tag is left set, since IsHot also checks the showing flag.
        /// </summary>
        private static void ValidationErrorMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ValidationAdornment adornment = (ValidationAdornment)ValidationMenu.Tag;
            if (adornment != null)
            {
                Control canvas = adornment.CanvasControl;
                if (canvas != null)
                {
                    canvas.Invalidate(adornment.Bounds);
                }
            }

            isValidationMenuShowing = false;
        }
    }
}
