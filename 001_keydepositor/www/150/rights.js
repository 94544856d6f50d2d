// Shared part, repeated in each page's script: the server inlines one script per page.
function post(url, data, done) {
    $.ajax({ url: url, type: 'POST', data: data || {}, dataType: 'json', headers: { 'X-CSRF-TOKEN': csrfToken } })
        .done(function (r) {
            if (r && r.Text && r.Text.Message) { alert(r.Text.Message); location.href = '/'; return; }
            for (var k in r) if (r[k] === 'LOGOUT' || (r[k] && r[k].Error === 'LOGOUT')) { location.href = '/'; return; }
            done(r);
        })
        .fail(function (x) { $('#msg').text(url + ': ' + x.status + ' ' + x.statusText); });
}
function show(r) { $('#msg').text(typeof r === 'string' ? r : JSON.stringify(r)); }
function parse(s) { return typeof s === 'string' ? JSON.parse(s) : s; }
function table(id, rows, buttons) {
    var t = $('#' + id).empty();
    if (!rows || !rows.length) return;
    var cols = Object.keys(rows[0]), tr = $('<tr>');
    cols.forEach(function (c) { tr.append($('<th>').text(c)); });
    t.append(tr);
    rows.forEach(function (row) {
        tr = $('<tr>');
        cols.forEach(function (c) {
            var v = row[c], td = $('<td>');
            if (typeof v === 'string' && v.indexOf('<img') === 0) td.html(v);
            else td.text(v !== null && typeof v === 'object' ? JSON.stringify(v) : v);
            tr.append(td);
        });
        $.each(buttons || {}, function (label, fn) {
            tr.append($('<td>').append($('<button type="button">').text(label).click(function () { fn(row); })));
        });
        t.append(tr);
    });
}
function fields(form) {
    var d = {};
    $(form).find('[name]').each(function () { d[this.name] = this.type === 'checkbox' ? this.checked : $(this).val(); });
    return d;
}
function fill(form, values) {
    $(form).find('[name]').each(function () {
        if (values[this.name] === undefined) return;
        if (this.type === 'checkbox') this.checked = !!values[this.name]; else $(this).val(values[this.name]);
    });
}
function today() {
    var d = new Date(), p = function (n) { return (n < 10 ? '0' : '') + n; };
    return d.getFullYear() + '.' + p(d.getMonth() + 1) + '.' + p(d.getDate());
}
function navigateToHref(page) { location.href = '/' + page + '/'; }
function office() { post(officeRoute, {}, function (r) { $('#office').text(r.Text); }); }
function logout() { $.get('/logout/').always(function () { location.href = '/'; }); }
// Rights page: AddRight/EditRight read id, name, fobs (JSON list of fobs), schedule, open, door,
// deposit, withdrawal, enrol; DeleteRight and GetRightsDetails read id; GetLocalisations lists the
// fobs, GetSchedules the schedules.
var officeRoute = '/ToggleOfficeModeRights';
var fobs = [];
function load() {
    post('/GetRights', {}, function (r) {
        table('list', parse(r.rightList), { '<#>web_edit<#>': edit, '<#>web_delete<#>': del });
        $('#office').text(r.officeMode);
    });
    post('/GetLocalisations', {}, function (r) {
        fobs = r.errorMessageText.keysMap || [];
        $('#fobs').empty();
        fobs.forEach(function (f, i) {
            $('#fobs').append($('<label>').text(f.Name).prepend($('<input type="checkbox" class="fob">').val(i)));
        });
    });
    post('/GetSchedules', {}, function (r) {
        $('#schedules').empty();
        parse(r.result).forEach(function (s) { $('#schedules').append($('<option>').val(s.ID).text(s.Name)); });
    });
}
function newRight() {
    post('/GetRightNewID', {}, function (r) {
        $('#right')[0].reset();
        fill('#right', { id: r.errorMessageText });
    });
}
function edit(right) {
    var f = right.Functions || [];
    fill('#right', { id: right.ID, name: right.Name, open: f.indexOf(1) >= 0, door: f.indexOf(2) >= 0,
        deposit: f.indexOf(3) >= 0, withdrawal: f.indexOf(4) >= 0, enrol: f.indexOf(5) >= 0 });
    post('/GetRightsDetails', { id: right.ID }, function (r) {
        var d = r.errorMessageText, ids = (d.providerFobList || []).map(function (p) { return p && p.ID; });
        $('.fob').each(function () { this.checked = ids.indexOf(fobs[this.value].ID) >= 0; });
        if (d.schedule) $('#schedules').val(d.schedule.ID);
    });
}
function save(route) {
    var d = fields('#right'), chosen = [];
    $('.fob:checked').each(function () { chosen.push(fobs[this.value]); });
    post(route, { id: d.id, name: d.name, fobs: JSON.stringify(chosen), schedule: d.schedule, open: d.open,
        door: d.door, deposit: d.deposit, withdrawal: d.withdrawal, enrol: d.enrol }, function (r) { show(r); load(); });
}
function del(right) { post('/DeleteRight', { id: right.ID }, function (r) { show(r); load(); }); }
$(load);
