// Stand-in for DevExtreme.AspNet.Mvc (not available here): the factories that the views' builder
// lambdas receive (widgets, item collections, data source, form editors, file system provider).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using DevExtreme.AspNet.Mvc.Builders;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace DevExtreme.AspNet.Mvc.Factories
{
    public class WidgetFactory
    {
        private readonly IHtmlHelper html;

        internal WidgetFactory(IHtmlHelper html)
        {
            this.html = html;
        }

        public DataGridBuilder<T> DataGrid<T>() => Create<DataGridBuilder<T>>("dxDataGrid");

        public FormBuilder<T> Form<T>() => Create<FormBuilder<T>>("dxForm");

        public TabPanelBuilder TabPanel() => Create<TabPanelBuilder>("dxTabPanel");

        public FileManagerBuilder FileManager() => Create<FileManagerBuilder>("dxFileManager");

        public SelectBoxBuilder SelectBox() => Create<SelectBoxBuilder>("dxSelectBox");

        private TBuilder Create<TBuilder>(string widget) where TBuilder : WidgetBuilder<TBuilder>, new()
        {
            return new TBuilder { Html = html, Widget = widget };
        }
    }

    // An options array, one builder per Add.
    public class CollectionFactory<TItem> : IEnumerable where TItem : OptionsBuilder, new()
    {
        private readonly List<TItem> items = new List<TItem>();

        public TItem Add()
        {
            var item = new TItem();
            items.Add(item);
            return item;
        }

        // The item's option names the model member that the lambda reads: m => m.Icao gives "Icao".
        protected TItem AddMember(string option, LambdaExpression member)
        {
            var item = Add();
            item.Options[option] = ((MemberExpression)member.Body).Member.Name;
            return item;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class DataGridColumnCollectionFactory<T> : CollectionFactory<DataGridColumnBuilder>
    {
        public DataGridColumnBuilder AddFor<TProperty>(Expression<Func<T, TProperty>> member) => AddMember("dataField", member);
    }

    public class DataGridSummaryItemCollectionFactory<T> : CollectionFactory<DataGridSummaryItemBuilder>
    {
        public DataGridSummaryItemBuilder AddFor<TProperty>(Expression<Func<T, TProperty>> member) => AddMember("column", member);
    }

    public class FormItemsFactory<T> : CollectionFactory<FormSimpleItemBuilder>
    {
        public FormSimpleItemBuilder AddSimpleFor<TProperty>(Expression<Func<T, TProperty>> member) => AddMember("dataField", member);
    }

    public class DataSourceFactory : OptionsBuilder
    {
        public MvcDataSourceBuilder Mvc()
        {
            var store = new MvcDataSourceBuilder();
            Options["store"] = store;
            return store;
        }
    }

    // Sets the form item's editorType and editorOptions (the factory shares the item's options).
    public class FormEditorFactory : OptionsBuilder
    {
        public FormEditorBuilder TextBox() => Editor("dxTextBox");

        public FormEditorBuilder CheckBox() => Editor("dxCheckBox");

        private FormEditorBuilder Editor(string type)
        {
            var editor = new FormEditorBuilder();
            Options["editorType"] = type;
            Options["editorOptions"] = editor;
            return editor;
        }
    }

    public class FileSystemProviderFactory : OptionsBuilder
    {
        private RemoteFileSystemProviderBuilder provider;

        public RemoteFileSystemProviderBuilder Remote() => provider = new RemoteFileSystemProviderBuilder();

        internal override string ToJS(OptionsWriter writer)
        {
            return provider.ToJS(writer);
        }
    }
}
