// Stand-in for DevExtreme.AspNet.Mvc (not available here): the widget builders and their nested
// option builders; each method sets the DevExtreme option of the same name.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExtreme.AspNet.Mvc.Factories;
using Microsoft.AspNetCore.Mvc;

namespace DevExtreme.AspNet.Mvc.Builders
{
    public class DataGridBuilder<T> : WidgetBuilder<DataGridBuilder<T>>
    {
        public DataGridBuilder<T> DataSource(Action<DataSourceFactory> configure) => Nested(configure);
        public DataGridBuilder<T> Columns(Action<DataGridColumnCollectionFactory<T>> configure) => Nested(configure);
        public DataGridBuilder<T> Editing(Action<DataGridEditingBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> Paging(Action<DataGridPagingBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> FilterRow(Action<DataGridFilterRowBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> HeaderFilter(Action<DataGridHeaderFilterBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> GroupPanel(Action<DataGridGroupPanelBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> Grouping(Action<DataGridGroupingBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> Summary(Action<DataGridSummaryBuilder<T>> configure) => Nested(configure);
        public DataGridBuilder<T> Scrolling(Action<DataGridScrollingBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> LoadPanel(Action<DataGridLoadPanelBuilder> configure) => Nested(configure);
        public DataGridBuilder<T> RemoteOperations(bool value) => Set(value);
        public DataGridBuilder<T> ShowBorders(bool value) => Set(value);
        public DataGridBuilder<T> ShowColumnLines(bool value) => Set(value);
        public DataGridBuilder<T> ShowRowLines(bool value) => Set(value);
        public DataGridBuilder<T> RowAlternationEnabled(bool value) => Set(value);
        public DataGridBuilder<T> FocusedRowEnabled(bool value) => Set(value);
        public DataGridBuilder<T> ColumnAutoWidth(bool value) => Set(value);
        public DataGridBuilder<T> WordWrapEnabled(bool value) => Set(value);
        public DataGridBuilder<T> OnFocusedRowChanged(string function) => Set(new JS(function));
        public DataGridBuilder<T> OnRowClick(string function) => Set(new JS(function));
        public DataGridBuilder<T> OnRowDblClick(string function) => Set(new JS(function));
    }

    public class DataGridColumnBuilder : OptionsBuilder<DataGridColumnBuilder>
    {
        public DataGridColumnBuilder Caption(string value) => Set(value);
        public DataGridColumnBuilder DataType(GridColumnDataType value) => Set(value);
        public DataGridColumnBuilder Visible(bool value) => Set(value);
        public DataGridColumnBuilder SortOrder(SortOrder value) => Set(value);
        public DataGridColumnBuilder Width(int value) => Set(value);
        public DataGridColumnBuilder AllowFiltering(bool value) => Set(value);
        public DataGridColumnBuilder AllowSorting(bool value) => Set(value);
        public DataGridColumnBuilder AllowEditing(bool value) => Set(value);
        public DataGridColumnBuilder CalculateCellValue(string function) => Set(new JS(function));
        public DataGridColumnBuilder CalculateCellValue(RazorBlock function) => Set(new JS(function.Render(0)));
        public DataGridColumnBuilder CellTemplate(RazorBlock template) => SetTemplate(template);
    }

    public class DataGridEditingBuilder : OptionsBuilder<DataGridEditingBuilder>
    {
        public DataGridEditingBuilder AllowUpdating(bool value) => Set(value);
        public DataGridEditingBuilder AllowDeleting(bool value) => Set(value);
    }

    public class DataGridPagingBuilder : OptionsBuilder<DataGridPagingBuilder>
    {
        public DataGridPagingBuilder PageSize(int value) => Set(value);
    }

    public class DataGridFilterRowBuilder : OptionsBuilder<DataGridFilterRowBuilder>
    {
        public DataGridFilterRowBuilder Visible(bool value) => Set(value);
        public DataGridFilterRowBuilder ShowOperationChooser(bool value) => Set(value);
    }

    public class DataGridHeaderFilterBuilder : OptionsBuilder<DataGridHeaderFilterBuilder>
    {
        public DataGridHeaderFilterBuilder Visible(bool value) => Set(value);
    }

    public class DataGridGroupPanelBuilder : OptionsBuilder<DataGridGroupPanelBuilder>
    {
        public DataGridGroupPanelBuilder Visible(bool value) => Set(value);
    }

    public class DataGridGroupingBuilder : OptionsBuilder<DataGridGroupingBuilder>
    {
        public DataGridGroupingBuilder AutoExpandAll(bool value) => Set(value);
    }

    public class DataGridSummaryBuilder<T> : OptionsBuilder<DataGridSummaryBuilder<T>>
    {
        public DataGridSummaryBuilder<T> TotalItems(Action<DataGridSummaryItemCollectionFactory<T>> configure) => Nested(configure);
        public DataGridSummaryBuilder<T> GroupItems(Action<DataGridSummaryItemCollectionFactory<T>> configure) => Nested(configure);
    }

    public class DataGridSummaryItemBuilder : OptionsBuilder<DataGridSummaryItemBuilder>
    {
        public DataGridSummaryItemBuilder SummaryType(SummaryType value) => Set(value);
    }

    public class DataGridScrollingBuilder : OptionsBuilder<DataGridScrollingBuilder>
    {
        public DataGridScrollingBuilder ShowScrollbar(ShowScrollbarMode value) => Set(value);
    }

    public class DataGridLoadPanelBuilder : OptionsBuilder<DataGridLoadPanelBuilder>
    {
        public DataGridLoadPanelBuilder Enabled(bool value) => Set(value);
        public DataGridLoadPanelBuilder Text(string value) => Set(value);
    }

    public class FormBuilder<T> : WidgetBuilder<FormBuilder<T>>
    {
        public FormBuilder<T> RequiredMark(string value) => Set(value);
        public FormBuilder<T> ColCount(int value) => Set(value);
        public FormBuilder<T> Items(Action<FormItemsFactory<T>> configure) => Nested(configure);
        public FormBuilder<T> FormData(object value) => Set(value);
    }

    public class FormSimpleItemBuilder : OptionsBuilder<FormSimpleItemBuilder>
    {
        public FormSimpleItemBuilder Label(Action<FormItemLabelBuilder> configure) => Nested(configure);

        public FormSimpleItemBuilder Editor(Action<FormEditorFactory> configure)
        {
            configure(new FormEditorFactory { Options = Options });
            return this;
        }
    }

    public class FormItemLabelBuilder : OptionsBuilder<FormItemLabelBuilder>
    {
        public FormItemLabelBuilder Text(string value) => Set(value);
    }

    public class FormEditorBuilder : OptionsBuilder<FormEditorBuilder>
    {
        public FormEditorBuilder ReadOnly(bool value) => Set(value);
    }

    public class TabPanelBuilder : WidgetBuilder<TabPanelBuilder>
    {
        public TabPanelBuilder Items(Action<CollectionFactory<TabPanelItemBuilder>> configure) => Nested(configure);
        public TabPanelBuilder OnSelectionChanged(string function) => Set(new JS(function));
    }

    public class TabPanelItemBuilder : OptionsBuilder<TabPanelItemBuilder>
    {
        public TabPanelItemBuilder Title(string value) => Set(value);
        public TabPanelItemBuilder Icon(string value) => Set(value);
        public TabPanelItemBuilder Template(RazorBlock template) => SetTemplate(template);
    }

    public class SelectBoxBuilder : WidgetBuilder<SelectBoxBuilder>
    {
        public SelectBoxBuilder DataSource(Action<DataSourceFactory> configure) => Nested(configure);
        public SelectBoxBuilder Grouped(bool value) => Set(value);
        public SelectBoxBuilder DisplayExpr(string value) => Set(value);
        public SelectBoxBuilder SearchExpr(string value) => Set(value);
        public SelectBoxBuilder SearchEnabled(bool value) => Set(value);
        public SelectBoxBuilder DeferRendering(bool value) => Set(value);
        public SelectBoxBuilder OnValueChanged(string function) => Set(new JS(function));

        // More options of the data source that DataSource set.
        public SelectBoxBuilder DataSourceOptions(Action<DataSourceOptionsBuilder> configure)
        {
            configure(new DataSourceOptionsBuilder { Options = ((OptionsBuilder)Options["dataSource"]).Options });
            return this;
        }
    }

    public class DataSourceOptionsBuilder : OptionsBuilder<DataSourceOptionsBuilder>
    {
        public DataSourceOptionsBuilder Group(string selector, bool desc) => Set(new[] { new Dictionary<string, object> { ["selector"] = selector, ["desc"] = desc } });
    }

    // The ASP.NET store of dx.aspnet.data.js; each ...Action becomes the ...Url of that action.
    public class MvcDataSourceBuilder : OptionsBuilder<MvcDataSourceBuilder>
    {
        public MvcDataSourceBuilder Controller(string value) => Set(value);
        public MvcDataSourceBuilder LoadAction(string value) => Set(value);
        public MvcDataSourceBuilder UpdateAction(string value) => Set(value);
        public MvcDataSourceBuilder DeleteAction(string value) => Set(value);
        public MvcDataSourceBuilder Key(string value) => Set(value);

        internal override string ToJS(OptionsWriter writer)
        {
            var controller = (string)Options["controller"];
            var store = Options.Where(o => o.Key != "controller").ToDictionary(
                o => o.Key.Replace("Action", "Url"),
                o => o.Key.EndsWith("Action") ? writer.Url.Action((string)o.Value, controller) ?? "/" + controller + "/" + o.Value : o.Value);
            return "DevExpress.data.AspNet.createStore(" + writer.Write(store) + ")";
        }
    }

    public class FileManagerBuilder : WidgetBuilder<FileManagerBuilder>
    {
        public FileManagerBuilder Height(string value) => Set(value);
        public FileManagerBuilder FileSystemProvider(Action<FileSystemProviderFactory> configure) => Nested(configure);
        public FileManagerBuilder SelectionMode(FileManagerSelectionMode value) => Set(value);
        public FileManagerBuilder Permissions(Action<FileManagerPermissionsBuilder> configure) => Nested(configure);
        public FileManagerBuilder AllowedFileExtensions(string[] value) => Set(value);
        public FileManagerBuilder OnSelectedFileOpened(string function) => Set(new JS(function));
    }

    public class FileManagerPermissionsBuilder : OptionsBuilder<FileManagerPermissionsBuilder>
    {
        public FileManagerPermissionsBuilder Upload(bool value) => Set(value);
        public FileManagerPermissionsBuilder Move(bool value) => Set(value);
        public FileManagerPermissionsBuilder Delete(bool value) => Set(value);
        public FileManagerPermissionsBuilder Create(bool value) => Set(value);
        public FileManagerPermissionsBuilder Rename(bool value) => Set(value);
        public FileManagerPermissionsBuilder Copy(bool value) => Set(value);
    }

    public class RemoteFileSystemProviderBuilder : OptionsBuilder<RemoteFileSystemProviderBuilder>
    {
        public RemoteFileSystemProviderBuilder Url(string value) => Set(value, "endpointUrl");

        internal override string ToJS(OptionsWriter writer)
        {
            return "new DevExpress.fileManagement.RemoteFileSystemProvider(" + base.ToJS(writer) + ")";
        }
    }
}
