/*
 * Picks the row template for a help tree view. The node at level 0 gets the root look, nodes with
 * children are shown as categories and every other node is shown as a topic.
 */
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace jalraDex
{
    public class HelpTreeSelector : DataTemplateSelector
    {
        # region Private members

        private readonly DataTemplate root;
        private readonly DataTemplate category;
        private readonly DataTemplate topic;

        # endregion

        # region Constructor

        public HelpTreeSelector()
        {
            root = new DataTemplate(typeof(HelpTemplate));
            category = new DataTemplate(typeof(HelpTemplateCategory));
            topic = new DataTemplate(typeof(HelpTemplateTopic));
        }

        # endregion
        
        # region Protected methods
        
        /// <summary>
        /// Level is tested first, so a level-0 node with children still gets the root template.
        /// Items that are not tree nodes get no template at all.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is TreeViewNode node))
            {
                return null;
            }

            if (node.Level == 0)
            {
                return root;
            } else if (node.HasChildNodes)
            {
                return category;
            }
            
            return topic;
        }

        # endregion
    }
}
