/*
 * Declares an editor panel that takes source text and a target TextBlock, with initialization,
 * start and a started flag.
 */
using System;
using System.Windows.Controls;

namespace TorneNex.SymeLix
{
  public interface IEditPanel
  {
    String[] Source { set; } // no multi editor implemented
    TextBlock Target { get; set; }

    String Title { get; set; }

    void InitializeEditor(TextBlock theTarget);

    Boolean IsStarted { get; }
    void StartEditor();
  }
}
