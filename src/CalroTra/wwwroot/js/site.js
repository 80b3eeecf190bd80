// The page functions that the views call: one WebSocket to /ws that keeps the latest value of each simulator
// function, and the commands back to the simulator, the music player and the flight loader.
// A changed value is announced as the document event "skyFunction" (name, value).
var skyValues = {};
var skySocket = null;

function skyConnect() {
    skySocket = new WebSocket("ws://" + location.host + "/ws");

    skySocket.onmessage = function (e) {
        var f = JSON.parse(e.data);

        switch (f.Function) {
            case "PONG":
                break;

            // The simulator went away: the server sends every value again once we connect anew.
            case "RESET":
                skyValues = {};
                skySocket.close();
                break;

            default:
                skyValues[f.Function] = f.DataDef ? f.DataDef.DataValue : "";
                $(document).trigger("skyFunction", [f.Function, skyValues[f.Function]]);
                break;
        }
    };

    skySocket.onclose = function () {
        setTimeout(skyConnect, 1000);
    };
}

function skySend(message) {
    if (skySocket && skySocket.readyState === WebSocket.OPEN) {
        skySocket.send(JSON.stringify(message));
    }
}

function sendFunction(name, action, value) {
    skySend({ type: "function", name: name, action: action, value: value });
}

function sendMusic(eventName, value) {
    skySend({ type: "music", eventName: eventName, value: value });
}

function sendFlightLoad(eventName, value) {
    skySend({ type: "flightload", eventName: eventName, value: value });
}

// The settings of the page's profile (pfdProfile, rendered by the layout), saved whole on each change.
function getPFDSetting(group, setting, defaultValue) {
    var g = pfdProfile[group];
    return g && g[setting] !== undefined ? g[setting] : defaultValue;
}

function setPFDSetting(group, setting, value) {
    pfdProfile[group] = pfdProfile[group] || {};
    pfdProfile[group][setting] = value;
    $.post("/Data/SaveProfileData", { dato: JSON.stringify(pfdProfile) });
}

// The softkeys of the document viewer: back to the PFD, or to the route of the flight plan just loaded.
function softkey_menu_PFD() {
    $("#softkey_panel").remove();
}

function softkey_menu_FPL() {
    if ($("#softkey_panel").length == 0) {
        $("main").append('<div id="softkey_panel"></div>');
    }
    $("#softkey_panel").load("/PFD/GetRoutePartial");
}

// The airport detail tabs: the airport's form, frequencies, runways, ILS and VORs, taken from the loaded route when it
// holds the airport (GetWaypointData's metadata), else the airport's row alone.
function showAirport(icao) {
    $.getJSON("/Data/GetRouteWaypoints", function (waypoints) {
        var waypoint = (waypoints || []).find(w => w.identifier == icao && w.metadata);
        airport_data = waypoint ? waypoint.metadata : { airport: last_selected_data };
        try2PopulateGrids(airport_data);
    });
}

function try2PopulateGrids(data) {
    var fill = function (id, widget, option, value) {
        var instance = $(id).length ? DevExpress.ui[widget].getInstance($(id)[0]) : null;
        if (instance) instance.option(option, value || []);
    };
    if (data) {
        fill("#routeFormAirport", "dxForm", "formData", data.airport);
        fill("#RadioGrid", "dxDataGrid", "dataSource", JSON.parse((data.airport && data.airport.Frequencies) || "[]"));
        fill("#RunwayGrid", "dxDataGrid", "dataSource", data.runways);
        fill("#IlsGrid", "dxDataGrid", "dataSource", data.ils);
        fill("#VorGrid", "dxDataGrid", "dataSource", data.vordme);
    }
}

// A radio frequency in MHz, whatever number of digits it is stored with: 118300 and 11830 show 118.30.
function checkFrequencySize(row) {
    var f = row.Item1;
    while (f >= 1000) f = f / 10;
    return f.toFixed(2);
}

$(function () {
    skyConnect();
    setInterval(function () { skySend({ type: "PING" }); }, 10000);
});
