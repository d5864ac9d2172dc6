using System;
using GalvoNor;
using Xunit;

namespace GalvoNor.Tests
{
    public class ParameterListTests
    {
        [Fact]
        public void HandlerGivesGroupsAndValuesWithinTheirBounds()
        {
            using (ServoParameterHandler handler = new ServoParameterHandler())
            {
                Assert.Equal(new[] { "PA", "PB", "PC", "PD", "PE", "PF", "PG", "PH" }, handler.GetParameterGroupNames());
                Assert.Equal(5, handler.GetParameterGroupIndex("PF"));
                Assert.Equal(-1, handler.GetParameterGroupIndex("pf"));
                Assert.Equal(98, handler.GetParameterLength("PE"));
                Assert.Equal(87, handler.GetParameterLength(5));
                Assert.Equal(-1, handler.GetParameterLength("PX"));
                Assert.Equal(-1, handler.GetParameterLength(8));
                // the handler starts from the initial values
                Assert.Equal(new[] { "00000002", "0000000B" }, handler.GetParameterValues("PA", 1, 2));
                Assert.Equal(new[] { "100", "20" }, handler.GetParameterValues(0, 9, 2));
                Assert.Same(handler.GetAllParameterValues()[0], handler.GetAllParameterValues()[0]);
                Assert.Equal(handler.GetNewParameterValues()[5], handler.GetAllParameterValues()[5]);
                Assert.Empty(handler.GetParameterValues("PX", 0, 1));
                Assert.Empty(handler.GetParameterValues(0, -1, 1));
                Assert.Empty(handler.GetParameterValues(0, 45, 1));
                Assert.Empty(handler.GetParameterValues(0, 44, 2));
                Assert.Single(handler.GetParameterValues(0, 44, 1));
            }
        }
    }
}
