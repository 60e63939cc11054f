/*
 * An empty subclass, so every behaviour comes from WarWithPointsPanelBase.
 */
using com.ea.SA;
using com.ea.wolf.runtimeconfig;
using com.torvinex.shared.config;
using com.torvinex.wolf.config;

public class WarInProgressPanel : WarWithPointsPanelBase
{
}
