/*
 * Describes one menu row: its title, icon name and the page type it opens.
 */
using System;

namespace Mobile.Pages
{
    public class MenuItem
    {
        public string Title { get; set; }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }

        public bool TopMenu { get; set; }
    }
}
