/*
 * Static lookups of strings and bitmaps from one embedded resource set. Every accessor calls
 * GetResourceManager, which builds a ResourceManager on first use and reuses it afterwards. Each
 * accessor then asks it for one key, passing resourceCulture. The key read is fixed in each method
 * body and does not always match the method name, so the key in the body is what decides the
 * result.
 */
#pragma warning disable 1591

/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ResourceStrings {
    
    /// <summary>
    /// Null until the first GetResourceManager call, then shared by all lookups.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Null by default; a null culture makes ResourceManager use the current thread's
    /// CurrentUICulture with its usual fallback.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ResourceStrings() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        // Only the first call constructs the manager; later calls return the cached one.
        if (object.ReferenceEquals(resourceMan, null)) {
            // The base name and this class's assembly together select the embedded resource set
            // that every key below is read from.
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EffectivePermissions.Properties.Resources_h", typeof(ResourceStrings).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    /// <summary>
    ///   Returns the culture used for all resource lookups using this strongly typed resource class.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture() {
        // Returns null unless SetCulture has been called.
        return resourceCulture;
    }
    
    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        // The field is static, so the new culture applies to every later lookup on every thread.
        resourceCulture = value;
    }
    
    internal static System.Drawing.Bitmap GetBitmapFolderBlue() {
        // GetObject returns null when the key exists in no culture, and the cast passes that null
        // through; an object of another type would make the cast throw InvalidCastException.
        object obj = GetResourceManager().GetObject("folder_blue", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetBitmapSortAddEvent() {
        object obj = GetResourceManager().GetObject("sortAddEvent", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetBitmapSortDescending16() {
        object obj = GetResourceManager().GetObject("sort_descending16", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    /// <summary>
    /// Reads "sort_descending161", a key separate from the "sort_descending16" read by
    /// GetBitmapSortDescending16.
    /// </summary>
    internal static System.Drawing.Bitmap GetBitmap4() {
        object obj = GetResourceManager().GetObject("sort_descending161", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetBitmapSortRemove() {
        object obj = GetResourceManager().GetObject("sortRemove", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetBitmapUser16() {
        object obj = GetResourceManager().GetObject("user1_16x16", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static string GetTextReportCancelled() {
        // Reads key "Text1"; GetString returns null if the key is absent.
        return GetResourceManager().GetString("Text1", resourceCulture);
    }
    
    internal static string GetTextEffectivePermAnalyzer() {
        return GetResourceManager().GetString("TextEffectivePermAnalyzer", resourceCulture);
    }
    
    internal static string GetTextReportFinished() {
        return GetResourceManager().GetString("Text3", resourceCulture);
    }
    
    internal static string GetTextLogTypeScopeMark() {
        return GetResourceManager().GetString("TextLogTypeScopeMark", resourceCulture);
    }
    
    internal static string GetTextLogTypeEffsMark() {
        return GetResourceManager().GetString("TextLogTypeEffsMark", resourceCulture);
    }
    
    /// <summary>
    /// Reads key "Text6".
    /// </summary>
    internal static string GetText6() {
        return GetResourceManager().GetString("Text6", resourceCulture);
    }
    
    internal static string GetTextScriptorLink() {
        return GetResourceManager().GetString("Text7", resourceCulture);
    }
    
    internal static string GetTextAutoaccessManagerLink() {
        return GetResourceManager().GetString("Text8", resourceCulture);
    }
    
    internal static string GetTextFaqLink() {
        return GetResourceManager().GetString("Text9", resourceCulture);
    }
    
    internal static string GetTextScriptorXLink() {
        return GetResourceManager().GetString("Text10", resourceCulture);
    }
    
    internal static string GetTextPowerShellManagementLibraryLink() {
        return GetResourceManager().GetString("Text11", resourceCulture);
    }
    
    internal static string GetTextEmptyTargetList() {
        return GetResourceManager().GetString("Text12", resourceCulture);
    }
    
    /// <summary>
    /// Reads key "Text13".
    /// </summary>
    internal static string GetText13() {
        return GetResourceManager().GetString("Text13", resourceCulture);
    }
    
    internal static string GetTextDefaultReportName() {
        return GetResourceManager().GetString("Text14", resourceCulture);
    }
    
    internal static string GetTextReportFileFilter() {
        return GetResourceManager().GetString("Text15", resourceCulture);
    }
    
    internal static string GetTextReportFileDialogTitle() {
        return GetResourceManager().GetString("Text16", resourceCulture);
    }
    
    /// <summary>
    /// LogWriter writes this text in place of the account name for marked entries.
    /// </summary>
    internal static string GetTextEPEntryMachineAccountNameOption() {
        return GetResourceManager().GetString("TextEPEntryMachineAccountNameOption", resourceCulture);
    }
    
    /// <summary>
    /// LogWriter formats this with the row number 1 or 2 at {0} and the error text at {1}.
    /// </summary>
    internal static string GetStrLogErrorFormat() {
        return GetResourceManager().GetString("StrLogErrorFormat", resourceCulture);
    }
    
    internal static string GetTextLogEndMark() {
        return GetResourceManager().GetString("TextLogEndMark", resourceCulture);
    }
    
    /// <summary>
    /// Formatted with the account name and one of the two log type marks.
    /// </summary>
    internal static string GetStrLogGroupMembershipFormatMarkEnd() {
        return GetResourceManager().GetString("StrLogGroupMembershipFormatMarkEnd", resourceCulture);
    }
    
    /// <summary>
    /// Formatted with the account name; the group entries and closing mark are appended after it.
    /// </summary>
    internal static string GetStrLogGroupMembershipFormatMark() {
        return GetResourceManager().GetString("StrLogGroupMembershipFormatMark", resourceCulture);
    }
    
    /// <summary>
    /// Formatted once per group, with the row number and the group name.
    /// </summary>
    internal static string GetStrLogGroupMembershipEntryFormat() {
        return GetResourceManager().GetString("StrLogGroupMembershipEntryFormat", resourceCulture);
    }
    
    /// <summary>
    /// LogWriter puts this before the TextScopedFolder string, which it formats with the account
    /// name, to build the file header.
    /// </summary>
    internal static string GetTextLogEffectivePermsForMark() {
        return GetResourceManager().GetString("TextLogEffectivePermsForMark", resourceCulture);
    }
    
    internal static string GetTextScopedFolder() {
        return GetResourceManager().GetString("TextScopedFolder", resourceCulture);
    }
    
    /// <summary>
    /// Expects six arguments: row, node name, row, rights, row and account.
    /// </summary>
    internal static string GetStrLogEPEntryFormatMark() {
        return GetResourceManager().GetString("StrLogEPEntryFormatMark", resourceCulture);
    }
    
    /// <summary>
    /// Formatted with the item's label and path.
    /// </summary>
    internal static string GetStrLogEPFormatResourceMark() {
        return GetResourceManager().GetString("StrLogEPFormatResourceMark", resourceCulture);
    }
    
    /// <summary>
    /// Written before a resource heading when the previous resource had entries or errors, and
    /// again at the end of the log.
    /// </summary>
    internal static string GetTextLogEORMark() {
        return GetResourceManager().GetString("TextLogEORMark", resourceCulture);
    }
    
    /// <summary>
    /// Formatted with the account name and written when the previous resource had no entries or
    /// errors.
    /// </summary>
    internal static string GetTextLogEPNextResourceMark() {
        return GetResourceManager().GetString("TextLogEPNextResourceMark", resourceCulture);
    }
    
    /// <summary>
    /// Written before the first entry or error under a resource heading.
    /// </summary>
    internal static string GetTextEPEntryMarkSeparate() {
        return GetResourceManager().GetString("TextEPEntryMarkSeparate", resourceCulture);
    }
    
    internal static string GetTextDuplicateTarget() {
        return GetResourceManager().GetString("Text30", resourceCulture);
    }
    
    /// <summary>
    /// LogWriter puts this before the exception message in the failure message box.
    /// </summary>
    internal static string GetTextFailedProcess() {
        return GetResourceManager().GetString("TextFailedProcess", resourceCulture);
    }
    
    internal static string GetTextNothingSelected() {
        return GetResourceManager().GetString("Text32", resourceCulture);
    }
    
    internal static System.Drawing.Bitmap GetBitmapPowerShellManagementLibrary() {
        // Reads key "Bitmap7" and casts the result like the other bitmap accessors.
        object obj = GetResourceManager().GetObject("Bitmap7", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
}
